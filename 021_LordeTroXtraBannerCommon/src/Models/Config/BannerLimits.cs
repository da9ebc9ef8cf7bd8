using System.Collections.Generic;
using System.Runtime.Serialization;

namespace LordeTro.XtraBanner.Common.Models.Config
{
    [DataContract]
    public class BannerLimits
    {
        public BannerLimits()
            : this(false)
        {
        }

        public BannerLimits(bool useDefaultValues)
        {
            MaxFileSize = 64;
            if (useDefaultValues)
            {
                DimensionsLimits =
                    new List<BannerDimensionsLimit>
                    {
                        new BannerDimensionsLimit(AbsolutePosition.TopLeft, 1000, 200, 1, 1),
                        new BannerDimensionsLimit(AbsolutePosition.TopCenter, 1000, 200, 1, 1),
                        new BannerDimensionsLimit(AbsolutePosition.TopRight, 1000, 200, 1, 1),
                        new BannerDimensionsLimit(AbsolutePosition.SideLeft, 200, 1000, 1, 1),
                        new BannerDimensionsLimit(AbsolutePosition.SideRight, 200, 1000, 1, 1),
                        new BannerDimensionsLimit(AbsolutePosition.BottomLeft, 1000, 200, 1, 1),
                        new BannerDimensionsLimit(AbsolutePosition.BottomCenter, 1000, 200, 1, 1),
                        new BannerDimensionsLimit(AbsolutePosition.BottomRight, 1000, 200, 1, 1)
                    };
            }
            else
            {
                DimensionsLimits = new List<BannerDimensionsLimit>();
            }
        }

        [DataMember] public int MaxFileSize { get; set; }

        [DataMember] public List<BannerDimensionsLimit> DimensionsLimits { get; set; }
    }
}
