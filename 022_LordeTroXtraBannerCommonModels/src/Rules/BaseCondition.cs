/*
 * Abstract base for rule conditions, declaring the exception flag, untyped values and display
 * phrases that each condition type must supply.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace LordeTro.XtraBanner.Common.Models.Rules
{

    [DataContract]
    [KnownType("GetKnownTypes")]
    public abstract class BaseCondition
    {
        [XmlIgnore]
        [DataMember]
        public abstract bool IsException { get; set; }
        [IgnoreDataMember]
        [XmlIgnore]
        public abstract object Values { get; set; }
        [XmlIgnore]
        [IgnoreDataMember]
        public abstract string DataElementName { get; }
        [IgnoreDataMember]
        [XmlIgnore]
        public abstract string TextFormat { get; }

        /// <summary>
        /// KnownType calls this for DataContractSerializer. It returns every subclass in this
        /// type's assembly, indirect ones included, so new condition types there deserialize
        /// without extra registration.
        /// </summary>
        public static Type[] GetKnownTypes()
        {
            var thisType = typeof(BaseCondition);
            return thisType.Assembly.GetTypes().Where(t => t.IsSubclassOf(thisType)).ToArray();
        }
    }

}
