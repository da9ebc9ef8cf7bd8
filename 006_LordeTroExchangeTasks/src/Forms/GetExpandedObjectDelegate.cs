/*
 * Delegate that takes one selected object and returns the collection of objects it expands to.
 */
using System.Collections.Generic;
using LordeTro.ExchangeTasks.Interfaces;

namespace LordeTro.ExchangeTasks.Forms
{
	[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1711:IdentifiersShouldNotHaveIncorrectSuffix", Justification = "Delegates should end in Delegate")]
	public delegate ICollection<IExchangeObject> GetExpandedObjectDelegate(IExchangeObject selectedObjects);
}
