/*
 * Holds the banner image limits: a maximum file size and a list of per-position dimension bounds.
 * Default limits are filled in only when requested.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace LordeTro.XtraBanner.Common.Models.Config
{
    [DataContract]
    public class BannerLimits
    {
        public BannerLimits() : this(false) { }

        public BannerLimits(bool useDefaultValues)
        {
            // MaxFileSize is 64 whether or not defaults are requested, and its unit is not stated
            // here.
            MaxFileSize = 64;

            if (useDefaultValues)
            {
                // The defaults cover eight positions. Top and bottom positions allow up to 1000
                // wide by 200 high, side positions up to 200 wide by 1000 high, and every position
                // needs at least 1 by 1.
                DimensionsLimits = new List<BannerDimensionsLimit>
                {
                    new BannerDimensionsLimit(AbsolutePosition.TopLeft,1000,200,1,1),
                    new BannerDimensionsLimit(AbsolutePosition.TopCenter,1000,200,1,1),
                    new BannerDimensionsLimit(AbsolutePosition.TopRight,1000,200,1,1),
                    new BannerDimensionsLimit(AbsolutePosition.SideLeft,200,1000,1,1),
                    new BannerDimensionsLimit(AbsolutePosition.SideRight,200,1000,1,1),
                    new BannerDimensionsLimit(AbsolutePosition.BottomLeft,1000,200,1,1),
                    new BannerDimensionsLimit(AbsolutePosition.BottomCenter,1000,200,1,1),
                    new BannerDimensionsLimit(AbsolutePosition.BottomRight,1000,200,1,1)
                };
            }
            else
            {
                // Without defaults the list is empty but not null.
                DimensionsLimits = new List<BannerDimensionsLimit>();
            }
        }

        [DataMember]
        public int MaxFileSize { get; set; }

        [DataMember]
        public List<BannerDimensionsLimit> DimensionsLimits { get; set; }

     
    }
}
