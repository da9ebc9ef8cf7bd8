using System.Reflection;
using System.Web.UI;

namespace LordeTro.Shared.Infrastructure.HtmlParser
{
    /// <summary>
    /// CssStyleCollection has no public constructor, so instances are built by invoking its
    /// non-public ones through reflection.
    /// </summary>
    public static class HtmlStyle
    {
        /// <summary>
        ///     Create a new CssStyleCollection.
        /// </summary>
        /// <returns>A new CssStyleCollection backed by a HashTable.</returns>
        public static CssStyleCollection Create()
        {
            // Get the CssStyleCollection's constructor that accepts no arguments
            var constructor = typeof(CssStyleCollection).GetConstructors(
                BindingFlags.Instance | BindingFlags.NonPublic)[0];
            // The argument count must match the chosen constructor, or Invoke throws
            // TargetParameterCountException.
            var noArgument = new object[] { };

            // Use the constructor to get a new CssStyleCollection
            var result = (CssStyleCollection)constructor.Invoke(noArgument);
            return result;
        }

        /// <summary>
        ///     Create a new CssStyleCollection from a StateBag.
        /// </summary>
        /// <param name="state">The state bag to convert into a CssStyleCollection.</param>
        /// <returns>A CssStyleCollection backed by a HashTable.</returns>
        public static CssStyleCollection Create(StateBag state)
        {
            // Get the CssStyleCollection's constructor that accepts a single StateBag argument
            var constructor = typeof(CssStyleCollection).GetConstructors(
                BindingFlags.Instance | BindingFlags.NonPublic)[1];
            var stateBagArgument = new object[] { state };

            // Use the constructor to get a new CssStyleCollection
            var result = (CssStyleCollection)constructor.Invoke(stateBagArgument);
            return result;
        }
    }
}
