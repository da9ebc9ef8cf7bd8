/*
 * Custom attribute that takes a single string, which the constructor does not store.
 */
using System;

namespace BuildConfig
{
    class AssemblyInfoAttribute : Attribute
    {
        public AssemblyInfoAttribute(String str)
        {
        }
    }
}
