/*
 * A table service context whose settings properties read and write the static fields of
 * AzureTableInitialization, so every instance shares one connection setting and one table name.
 * RegionsTable builds its query against whatever table name is stored there when the property is
 * read.
 */
using System.Data.Services.Client;
using System.Linq;
using Microsoft.WindowsAzure.StorageClient;

namespace FENNELIN.Regions
{
    public class RegionsServiceContext : TableServiceContext, IAzureSettings
    {
        public RegionsServiceContext(string baseAddress, Microsoft.WindowsAzure.StorageCredentials credentials) : base (baseAddress, credentials){}
        public string AzureTableDataConnectionString
        {
            get 
            {
                return AzureTableInitialization.AzureTableDataConnectionString;
            }

            set 
            {
                // Assigning through any context changes the value for every other context and for
                // GetAccount.
                AzureTableInitialization.AzureTableDataConnectionString =  value ;
            }
        }

        public string RegionsTableName
        {
            get
            {
                return AzureTableInitialization.RegionsTableName;
            }

            set
            {
                AzureTableInitialization.RegionsTableName = value;
            }
        }

        public IQueryable<RegionsModel> RegionsTable
        {
            // Each read creates a new query, so a table name changed between reads takes effect on
            // the next one.
            get { return CreateQuery<RegionsModel>(AzureTableInitialization.RegionsTableName); }
        }
    }
}
