/*
 * Carries one permission row: who holds it, its rights, its inheritance and its deny value. The
 * constructor starts IsAdded and IsRemoved at false, so a new entry carries neither flag.
 */
using System;

namespace LordeTro.ExchangeTasks.ViewModels
{
    public class PermissionViewModel
    {
        public PermissionViewModel()
        {
            IsAdded = false;
            IsRemoved = false;
        }

        public String Id { get; set; }
        public String UserOrGroup { get; set; }
        public Object AccessRights { get; set; }
        public String Inheritance { get; set; }
        public bool? IsInherited { get; set; }
        public String Deny { get; set; }
        public bool IsAdded { get; set; }
        public bool IsRemoved { get; set; }
    }
}
