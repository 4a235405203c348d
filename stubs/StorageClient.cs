// Stand-in for the 1.x Azure storage client (Microsoft.WindowsAzure.StorageClient), which no registry serves.
// It holds only the members that FENNELIN.Regions calls and hands the real work on to WindowsAzure.Storage 9.3.3.
// A cloud role's configuration is a host these machines lack: FromConfigurationSetting(name) reads the
// connection string from the environment variable of that name instead.
using System;
using System.Collections.Generic;
using System.Data.Services.Client;
using System.Linq;
using Microsoft.WindowsAzure.Storage.Table;
using Microsoft.WindowsAzure.Storage.Table.Queryable;
using Auth = Microsoft.WindowsAzure.Storage.Auth;

namespace Microsoft.WindowsAzure
{
    public class StorageCredentials
    {
        private readonly Auth.StorageCredentials _credentials;

        internal StorageCredentials(Auth.StorageCredentials credentials)
        {
            _credentials = credentials;
        }

        internal Auth.StorageCredentials Credentials
        {
            get { return _credentials; }
        }
    }

    public class StorageCredentialsAccountAndKey : StorageCredentials
    {
        public StorageCredentialsAccountAndKey(string accountName, string key) : base(new Auth.StorageCredentials(accountName, key)) {}
    }

    public class CloudStorageAccount
    {
        private readonly Storage.CloudStorageAccount _account;

        private CloudStorageAccount(Storage.CloudStorageAccount account)
        {
            _account = account;
        }

        public CloudStorageAccount(StorageCredentialsAccountAndKey credentials, bool useHttps) : this(new Storage.CloudStorageAccount(credentials.Credentials, useHttps)) {}

        public static CloudStorageAccount FromConfigurationSetting(string settingName)
        {
            return new CloudStorageAccount(Storage.CloudStorageAccount.Parse(Environment.GetEnvironmentVariable(settingName)));
        }

        public Uri TableEndpoint
        {
            get { return _account.TableEndpoint; }
        }

        public StorageCredentials Credentials
        {
            get { return new StorageCredentials(_account.Credentials); }
        }
    }
}

namespace Microsoft.WindowsAzure.StorageClient
{
    public class TableServiceEntity : TableEntity
    {
        public TableServiceEntity(string partitionKey, string rowKey) : base(partitionKey, rowKey) {}

        public TableServiceEntity() {}
    }

    public class TableServiceContext
    {
        private readonly CloudTableClient _client;
        private MergeOption _mergeOption;

        public TableServiceContext(string baseAddress, StorageCredentials credentials)
        {
            _client = new CloudTableClient(new Uri(baseAddress), credentials.Credentials);
        }

        // The table client tracks no entities, so this option is only kept.
        public MergeOption MergeOption
        {
            get { return _mergeOption; }
            set { _mergeOption = value; }
        }

        /// <summary>
        /// The 1.x client returns a query tied to this context and its MergeOption; here the query
        /// goes straight to the table and ignores the context.
        /// </summary>
        public IQueryable<T> CreateQuery<T>(string entitySetName) where T : TableServiceEntity, new()
        {
            return _client.GetTableReference(entitySetName).CreateQuery<T>();
        }
    }

    public class CloudTableQuery<TElement>
    {
        private readonly TableQuery<TElement> _query;

        internal CloudTableQuery(TableQuery<TElement> query)
        {
            _query = query;
        }

        // Runs the query now, so that a failed query throws here.
        public IEnumerable<TElement> Execute()
        {
            return _query.Execute().ToList();
        }
    }

    public static class TableServiceExtensionMethods
    {
        public static CloudTableQuery<TElement> AsTableServiceQuery<TElement>(this IQueryable<TElement> query)
        {
            return new CloudTableQuery<TElement>(query.AsTableQuery());
        }
    }
}
