/*
 * Reads regions from the table through one context that the constructor builds from
 * AzureTableInitialization.GetAccount. The settings must therefore be in place before a
 * RegionsSource is created; if GetAccount returns null, the constructor throws on
 * account.TableEndpoint. Both Read overloads turn off change tracking, filter on the partition
 * key, and return null for an empty prefix or a caught exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.WindowsAzure.StorageClient;

namespace FENNELIN.Regions
{
    public class RegionsSource
    {
        private readonly RegionsServiceContext _regionsServiceContext;

        public RegionsSource()
        {
            var account = AzureTableInitialization.GetAccount();
            _regionsServiceContext = new RegionsServiceContext(account.TableEndpoint.ToString(), account.Credentials);
        }

        public IEnumerable<RegionsModel> Read(string prefix)
        {
            IQueryable<RegionsModel> query;
            if (string.IsNullOrEmpty(prefix)) return null;

            var partitionKey = prefix;
            if (string.IsNullOrEmpty(partitionKey)) return null;

            // don't track this query
            _regionsServiceContext.MergeOption = System.Data.Services.Client.MergeOption.NoTracking;

            try
            {
                // This only composes the query; no request is sent until Execute below.
                query = _regionsServiceContext.RegionsTable.Where(c => c.PartitionKey == partitionKey);
            }
            catch (Exception)
            {
                return null;
            }

            try
            {
                // AsTableServiceQuery makes Execute follow continuation tokens, so rows beyond one
                // server page are fetched as the caller enumerates.
                return query.AsTableServiceQuery<RegionsModel>().Execute();
            }
            catch (Exception)
            {
                return null;
            }
        }

        public RegionsModel Read(string prefix, int regionID)
        {
            RegionsModel result;

            if (string.IsNullOrEmpty(prefix)) return null;

            var partitionKey = prefix;
            // The row key is the decimal text of regionID; for example, 42 becomes "42".
            var rowKey = regionID.ToString();
            if (string.IsNullOrEmpty(partitionKey)) return null;

            // don't track this query
            _regionsServiceContext.MergeOption = System.Data.Services.Client.MergeOption.NoTracking;

            try
            {
                // FirstOrDefault sends the request here, inside the try, so when no row matches
                // the caller gets null, either from FirstOrDefault or from the catch below.
                result = _regionsServiceContext.RegionsTable.Where(c => c.PartitionKey == partitionKey && c.RowKey == rowKey).FirstOrDefault();
            }
            catch (Exception)
            {
                return null;
            }

            return result;
        }
    }
}
