using System;

using System.Runtime.Serialization;
using System.ServiceModel;

namespace LordeTro.XtraBanner.Agent.ConfigurationPoint
{
    #region Data Contracts
    /// <summary>
    /// Represents an object search result.
    /// </summary>
    [Serializable()]
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/LordeTro.Shared.Domain.Models.ObjectSearchers", Name = "ObjectSearchResult")]
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    class ObjectSearchResult : IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged
    {

        #region Private Fields
        [NonSerialized()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;

        // This field stores an optional additional line of display text which may be shown when the object search result is shown
        [OptionalField()]
        private string AdditionalDisplayInfoField;

        // The display name is what the UI thould show the end user
        [OptionalField()]
        private string DisplayNameField;

        // The ID reprsesents the storage ID of the object
        [OptionalField()]
        private string IdField;

        // The type reprsents the class of object
        [OptionalField()]
        private ObjectClasses TypeField;
        #endregion //Private Fields

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            System.ComponentModel.PropertyChangedEventHandler handler = this.PropertyChanged;
            if ((handler != null))
            {
                handler(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }

        #region Data Contract Infrastructure
        [System.ComponentModel.Browsable(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData
        {
            get
            {
                return this.extensionDataField;
            }
            set
            {
                this.extensionDataField = value;
            }
        }

        [DataMember()]
        internal string AdditionalDisplayInfo
        {
            get
            {
                return this.AdditionalDisplayInfoField;
            }
            set
            {
                if ((object.ReferenceEquals(this.AdditionalDisplayInfoField, value) != true))
                {
                    this.AdditionalDisplayInfoField = value;
                    this.RaisePropertyChanged("AdditionalDisplayInfo");
                }
            }
        }

        [DataMember()]
        internal string DisplayName
        {
            get
            {
                return this.DisplayNameField;
            }
            set
            {
                if ((object.ReferenceEquals(this.DisplayNameField, value) != true))
                {
                    this.DisplayNameField = value;
                    this.RaisePropertyChanged("DisplayName");
                }
            }
        }

        [DataMember()]
        internal string Id
        {
            get
            {
                return this.IdField;
            }
            set
            {
                if ((object.ReferenceEquals(this.IdField, value) != true))
                {
                    this.IdField = value;
                    this.RaisePropertyChanged("Id");
                }
            }
        }

        [DataMember()]
        internal ObjectClasses Type
        {
            get
            {
                return this.TypeField;
            }
            set
            {
                if ((this.TypeField.Equals(value) != true))
                {
                    this.TypeField = value;
                    this.RaisePropertyChanged("Type");
                }
            }
        }
        #endregion //Data Contract Infrastructure
    }
    #endregion //Data Contracts

    #region Message Contracts
    [System.Diagnostics.DebuggerStepThrough()]
    [MessageContract(WrapperName = "DownloadRequest", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.CodeDom.Compiler.GeneratedCode("System.ServiceModel", "4.0.0.0")]
    class DownloadRequest
    {
        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 1)]
        public LordeTro.XtraBanner.Common.AbsolutePosition ImagePosition;

        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 2)]
        public string SiteId;

        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 0)]
        public string FileName;

        
        public DownloadRequest(string FileName, LordeTro.XtraBanner.Common.AbsolutePosition ImagePosition, string SiteId )
        {
            this.FileName = FileName;
            this.ImagePosition = ImagePosition;
            this.SiteId = SiteId;
        }

        public DownloadRequest()
        { }
    }
    #endregion //Message Contracts
}
