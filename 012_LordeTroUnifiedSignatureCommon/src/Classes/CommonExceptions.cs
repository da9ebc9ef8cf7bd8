/*
 * Defines five sealed exception types, each with only a parameterless constructor and a fixed text
 * returned through an overridden Message property. None of them carries an inner exception or
 * caller-supplied detail, so the exception type alone tells the failures apart.
 */
using System;

namespace LordeTro.UnifiedSignature.Common.Classes
{
    public sealed class InvalidEMailSignatureException : Exception
    {
        public InvalidEMailSignatureException()
            : base()
        { 
            
        }

        /// <summary>
        /// Overriding Message makes the text constant whatever the base constructor received, so
        /// any code reading Message sees this string.
        /// </summary>
        public override string Message
        {
            get
            {
                return ("Invalid E-Mail signature.");
            }
        }
    }

    public sealed class InvalidEMailSignatureFileException : Exception
    {
        public InvalidEMailSignatureFileException()
            : base()
        { 
            
        }

        public override string Message
        {
            get
            {
                return ("Unable to locate signature file.");
            }
        }
    }

    public sealed class InvalidEMailSignatureRemoteFileInfoException : Exception
    { 
        public InvalidEMailSignatureRemoteFileInfoException()
           : base()
        { 
            
        }

        public override string Message
        {
            get
            {
                return ("Invalid message properties used in file download process.");
            }
        }
    }

    /// <summary>
    /// Because the class is sealed, no subclass can replace or refine its download-failure message.
    /// </summary>
    public sealed class InvalidEMailSignatureDownloadRequestException : Exception
    {
        public InvalidEMailSignatureDownloadRequestException()
            : base()
        { 
            
        }

        public override string Message
        {

            get
            {
                return ("Unable to download remote file.");
            }
        }
    }

    public sealed class InvalidServiceConfigurationException : Exception
    {
        public InvalidServiceConfigurationException()
            :base()
        { 
            
        }

        /// <summary>
        /// Follows the same fixed-text pattern as the other four types.
        /// </summary>
        public override string Message
        {
            get
            {
                return ("Invalid service configuration.");
            }
        }
    }
}
