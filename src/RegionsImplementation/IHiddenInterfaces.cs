/*
 * Declares the two settings RegionsServiceContext exposes as instance properties.
 */
namespace FENNELIN.Regions
{
    interface IAzureSettings
    {
        string AzureTableDataConnectionString { get; set; }
        string RegionsTableName { get; set; }
    }
}
