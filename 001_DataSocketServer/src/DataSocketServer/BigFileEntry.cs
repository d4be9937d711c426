/*
 * Pairs a name with its bytes; copies share one array.
 */
namespace DataSocketServer
{
    public struct BigFileEntry
    {
        public string name;
        public byte[] data;
    }
}
