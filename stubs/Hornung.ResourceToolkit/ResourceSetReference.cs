// Stand-in of the IDE's resource toolkit add-in (Hornung.ResourceToolkit, not served): a resource set (a .resx file) that holds a key.
namespace Hornung.ResourceToolkit
{
    public class ResourceSetReference
    {
        public ResourceSetReference(string resourceSetName, string fileName)
        {
            ResourceSetName = resourceSetName;
            FileName = fileName;
        }

        public string ResourceSetName { get; }

        public string FileName { get; }
    }
}
