/*
 * Delegate types matching the callback contract's data-ready and data-end calls.
 */
using LordeTro.Shared.Domain.Models;
namespace LordeTro.ExchangeTasks2013.AducSnapin.Models
{
    public delegate void OnDataEndDelegate();
    public delegate void OnDataReadyDelegate(System.Collections.Generic.IEnumerable<PsObj> result);
}
