/*
 * Holds process-wide static settings for reaching the regions table: a value passed to
 * CloudStorageAccount.FromConfigurationSetting as a setting name, a fixed table name, and an
 * account name and key for local runs. SetAzureTableContextDefaults must run first, since
 * GetAccount returns null while that setting name is empty. In cloud mode GetAccount builds the
 * account from configuration; otherwise it builds it from AccountName and AccountKey.
 */
using System;
using Microsoft.WindowsAzure;
using Microsoft.WindowsAzure.StorageClient;

namespace FENNELIN.Regions
{
    public class AzureTableInitialization
    {
        /// <summary>
        /// Defaults to true, so GetAccount reads configuration unless a caller sets
        /// IsCloudApplication to false.
        /// </summary>
        private static bool _isCloudApplication = true;
        private static string _accountName;
        private static string _accountKey;

        public static bool IsCloudApplication
        {
            get { return _isCloudApplication; }
            set { _isCloudApplication = value; }
        }
        
        internal const string HardCodeTableName = "Regions";
										
        // this is the holder for the appsetting key.
        internal static string AzureTableDataConnectionString; 
        
        // Only set these if running locally.
        public static string AccountName
        {
            get { return _accountName; }
            set { _accountName = value; }
        }

        public static string AccountKey
        {
            get { return _accountKey; }
            set { _accountKey = value; }
        }

        internal static string RegionsTableName;

        public static void SetAzureTableContextDefaults(string azureDataConnectionString)
        {
            try
            {
                AzureTableDataConnectionString = azureDataConnectionString;

                // The table name is assigned before the check, so it is set even when the
                // connection setting is empty.
                RegionsTableName = HardCodeTableName;

                // The exception thrown here is caught just below and not rethrown, so the caller
                // sees no error and GetAccount later returns null.
                if (string.IsNullOrEmpty(AzureTableDataConnectionString))
                {
                    throw new NullReferenceException("The azure DataConnectionString is missing or there is no table name given. Additionally the DataConnectionString must match your service configuration.");
                }
            }

            catch (NullReferenceException)
            {
                // catch here when things pop off.
            }
        }

        public static CloudStorageAccount GetAccount()
        {
            if (string.IsNullOrEmpty(AzureTableDataConnectionString)) return null;

            if (IsCloudApplication)
                return CloudStorageAccount.FromConfigurationSetting(AzureTableDataConnectionString);

            // The second argument true gives the account HTTPS endpoints.
            var credentials = new StorageCredentialsAccountAndKey(AccountName, AccountKey);
            return new CloudStorageAccount(credentials, true);
        }
    }
}
