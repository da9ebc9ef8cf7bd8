using System.Runtime.Serialization;
using LordeTro.Shared.Domain.Interfaces;

namespace LordeTro.Shared.Domain.Models.ObjectSearchers
{
    /// <summary>
    /// One object found by a searcher. The data contract is what the configuration-point service
    /// sends its clients (see the proxy in the XtraBanner agent).
    /// </summary>
    [DataContract]
    public class ObjectSearchResult : IObjectSearchResult
    {
        public ObjectSearchResult()
        {
        }

        public ObjectSearchResult(ObjectClasses type, string id, string displayName)
            : this(type, id, displayName, null)
        {
        }

        public ObjectSearchResult(ObjectClasses type, string id, string displayName, string additionalDisplayInfo)
        {
            Type = type;
            Id = id;
            DisplayName = displayName;
            AdditionalDisplayInfo = additionalDisplayInfo;
        }

        /// <summary>Unique object identifier, in the format the searcher was asked for.</summary>
        [DataMember]
        public string Id { get; set; }

        [DataMember]
        public string DisplayName { get; set; }

        [DataMember]
        public ObjectClasses Type { get; set; }

        /// <summary>A second line of text, such as the canonical name.</summary>
        [DataMember]
        public string AdditionalDisplayInfo { get; set; }

        /// <summary>The object class under another name.</summary>
        public ObjectClasses ClassType
        {
            get { return Type; }
            set { Type = value; }
        }

        /// <summary>An object known only by its name is identified by it too.</summary>
        public void SetObjectName(string name)
        {
            Id = name;
            DisplayName = name;
        }

        public void SetFullName(string fullName)
        {
            AdditionalDisplayInfo = fullName;
        }

        public override string ToString()
        {
            return DisplayName;
        }
    }
}
