// Stand-in for Microsoft's Data Access Application Block (namespace Microsoft.ApplicationBlocks.Data),
// which no package registry serves. Seven DAL files import the namespace and none calls anything in it,
// so this one empty class is all the import needs.
namespace Microsoft.ApplicationBlocks.Data
{
    public sealed class SqlHelper
    {
    }
}
