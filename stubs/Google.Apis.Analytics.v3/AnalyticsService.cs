// Stand-in for Google.Apis.Analytics.v3 (the Google Analytics reporting service client): the
// service, its profile listing and its reporting query. It reaches no service: every request
// returns no data (no profiles, no rows).
using System;
using System.Collections.Generic;
using Google.Apis.Analytics.v3.Data;
using Google.Apis.Services;

namespace Google.Apis.Analytics.v3
{
    public class AnalyticsService : IDisposable
    {
        public AnalyticsService(BaseClientService.Initializer initializer)
        {
            HttpClientInitializer = initializer.HttpClientInitializer;
            ApplicationName = initializer.ApplicationName;
            Management = new ManagementResource();
            Data = new DataResource();
        }

        public Google.Apis.Http.IConfigurableHttpClientInitializer HttpClientInitializer { get; }

        public string ApplicationName { get; }

        public virtual ManagementResource Management { get; }

        public virtual DataResource Data { get; }

        public void Dispose()
        {
        }

        public class Scope
        {
            public static string AnalyticsReadonly = "https://www.googleapis.com/auth/analytics.readonly";
        }
    }

    public class ManagementResource
    {
        public virtual ProfilesResource Profiles { get; } = new ProfilesResource();

        public class ProfilesResource
        {
            public virtual ListRequest List(string accountId, string webPropertyId)
            {
                return new ListRequest(accountId, webPropertyId);
            }

            public class ListRequest
            {
                public ListRequest(string accountId, string webPropertyId)
                {
                    AccountId = accountId;
                    WebPropertyId = webPropertyId;
                }

                public virtual string AccountId { get; }

                public virtual string WebPropertyId { get; }

                /// <summary>No profiles: the service is not reached.</summary>
                public Profiles Execute()
                {
                    return new Profiles { Items = new List<Profile>() };
                }
            }
        }
    }

    public class DataResource
    {
        public virtual GaResource Ga { get; } = new GaResource();

        public class GaResource
        {
            public virtual GetRequest Get(string ids, string startDate, string endDate, string metrics)
            {
                return new GetRequest(ids, startDate, endDate, metrics);
            }

            public class GetRequest
            {
                public GetRequest(string ids, string startDate, string endDate, string metrics)
                {
                    Ids = ids;
                    StartDate = startDate;
                    EndDate = endDate;
                    Metrics = metrics;
                }

                public virtual string Ids { get; }

                public virtual string StartDate { get; }

                public virtual string EndDate { get; }

                public virtual string Metrics { get; }

                public virtual string Dimensions { get; set; }

                /// <summary>No rows: the service is not reached.</summary>
                public GaData Execute()
                {
                    return new GaData { Rows = null };
                }
            }
        }
    }
}

namespace Google.Apis.Analytics.v3.Data
{
    public class Profiles
    {
        public virtual IList<Profile> Items { get; set; }
    }

    public class Profile
    {
        public virtual string Id { get; set; }

        public virtual string Name { get; set; }

        public virtual string WebsiteUrl { get; set; }
    }

    public class GaData
    {
        public virtual IList<IList<string>> Rows { get; set; }
    }
}
