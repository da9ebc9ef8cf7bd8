// Stand-in for the extended type system of Windows PowerShell 5 (System.Management.Automation.dll):
// PSObject with its members and properties, PSCredential and the PSSnapInInfo that AddPSSnapIn returns.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Security;
using System.Text;

namespace System.Management.Automation
{
    public enum PSMemberTypes
    {
        AliasProperty = 1,
        CodeProperty = 2,
        Property = 4,
        NoteProperty = 8,
        ScriptProperty = 16,
        Properties = 31,
        Method = 64
    }

    /// <summary>Wraps any value; store objects carry note properties, .NET values their own properties.</summary>
    public class PSObject
    {
        private readonly List<PSMemberInfo> _members = new List<PSMemberInfo>();
        private readonly string _text;

        public PSObject() : this(new PSCustomObject())
        {
        }

        public PSObject(object obj)
        {
            if (obj == null) throw new ArgumentNullException("obj");
            BaseObject = obj;
            TypeNames = new Collection<string>();
            if (obj is PSCustomObject)
            {
                TypeNames.Add("System.Management.Automation.PSCustomObject");
                TypeNames.Add("System.Object");
            }
            else
            {
                for (var t = obj.GetType(); t != null; t = t.BaseType) TypeNames.Add(t.FullName);
                if (!(obj is string) && !obj.GetType().IsPrimitive)
                    foreach (var p in obj.GetType().GetProperties())
                        if (p.GetIndexParameters().Length == 0 && p.CanRead)
                            _members.Add(new PSProperty(p.Name, obj, p));
            }
            Members = new PSMemberInfoCollection<PSMemberInfo>(() => _members, m => _members.Add(m));
            Properties = new PSMemberInfoCollection<PSPropertyInfo>(() => _members.OfType<PSPropertyInfo>(), m => _members.Add(m));
        }

        /// <summary>An object whose text form is fixed, as a deserialized Exchange object shows its identity.</summary>
        internal PSObject(PSCustomObject obj, string text) : this(obj)
        {
            _text = text;
        }

        public object BaseObject { get; private set; }

        public object ImmediateBaseObject { get { return BaseObject; } }

        public PSMemberInfoCollection<PSMemberInfo> Members { get; private set; }

        public PSMemberInfoCollection<PSPropertyInfo> Properties { get; private set; }

        public Collection<string> TypeNames { get; private set; }

        public static PSObject AsPSObject(object obj)
        {
            return obj as PSObject ?? new PSObject(obj);
        }

        public override string ToString()
        {
            if (_text != null) return _text;
            if (BaseObject is PSCustomObject)
                return "@{" + string.Join("; ", Properties.Select(p => p.Name + "=" + p.Value)) + "}";
            return BaseObject.ToString();
        }
    }

    /// <summary>The empty base of objects built from note properties alone.</summary>
    public sealed class PSCustomObject
    {
        public override string ToString()
        {
            return string.Empty;
        }
    }

    public abstract class PSMemberInfo
    {
        public string Name { get; protected set; }

        public abstract object Value { get; set; }

        public abstract PSMemberTypes MemberType { get; }

        public abstract string TypeNameOfValue { get; }

        public override string ToString()
        {
            return Name + "=" + Value;
        }
    }

    public abstract class PSPropertyInfo : PSMemberInfo
    {
        public virtual bool IsGettable { get { return true; } }

        public virtual bool IsSettable { get { return true; } }
    }

    public class PSNoteProperty : PSPropertyInfo
    {
        private object _value;

        public PSNoteProperty(string name, object value)
        {
            Name = name;
            _value = value;
        }

        public override object Value { get { return _value; } set { _value = value; } }

        public override PSMemberTypes MemberType { get { return PSMemberTypes.NoteProperty; } }

        public override string TypeNameOfValue { get { return _value == null ? "System.Object" : _value.GetType().FullName; } }
    }

    /// <summary>A property of the wrapped .NET object.</summary>
    public class PSProperty : PSPropertyInfo
    {
        private readonly object _owner;
        private readonly System.Reflection.PropertyInfo _property;

        internal PSProperty(string name, object owner, System.Reflection.PropertyInfo property)
        {
            Name = name;
            _owner = owner;
            _property = property;
        }

        public override object Value
        {
            get { return _property.GetValue(_owner, null); }
            set { _property.SetValue(_owner, value, null); }
        }

        public override PSMemberTypes MemberType { get { return PSMemberTypes.Property; } }

        public override string TypeNameOfValue { get { return _property.PropertyType.FullName; } }

        public override bool IsSettable { get { return _property.CanWrite; } }
    }

    public class PSMemberInfoCollection<T> : IEnumerable<T> where T : PSMemberInfo
    {
        private readonly Func<IEnumerable<T>> _items;
        private readonly Action<T> _add;

        internal PSMemberInfoCollection(Func<IEnumerable<T>> items, Action<T> add)
        {
            _items = items;
            _add = add;
        }

        /// <summary>Member names are matched without regard to case; a missing member gives null.</summary>
        public T this[string name]
        {
            get { return _items().FirstOrDefault(m => string.Equals(m.Name, name, StringComparison.OrdinalIgnoreCase)); }
        }

        public void Add(T member)
        {
            if (this[member.Name] != null)
                throw new ExtendedTypeSystemException("The member " + member.Name + " is already present.");
            _add(member);
        }

        public IEnumerator<T> GetEnumerator()
        {
            return _items().ToList().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public sealed class PSCredential
    {
        public PSCredential(string userName, SecureString password)
        {
            if (string.IsNullOrEmpty(userName)) throw new PSArgumentException("The argument 'userName' is null or empty.");
            if (password == null) throw new PSArgumentNullException("password");
            UserName = userName;
            Password = password;
        }

        public string UserName { get; private set; }

        public SecureString Password { get; private set; }

        public NetworkCredential GetNetworkCredential()
        {
            var credential = new NetworkCredential(UserName, Password);
            int slash = UserName.IndexOf('\\');
            if (slash > 0)
            {
                credential.Domain = UserName.Substring(0, slash);
                credential.UserName = UserName.Substring(slash + 1);
            }
            return credential;
        }
    }

    public class PSSnapInInfo
    {
        internal PSSnapInInfo(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }

        public override string ToString()
        {
            return Name;
        }
    }
}
