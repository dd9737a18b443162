/*
 * Holds one chunk's full name with its start and end positions, set through the constructor and
 * still writable afterwards.
 */
namespace GalviRia.Trasnfer.Args
{
    public class ChunkArgs
    {
        public string ChunkFullName { get; set; }
        public ChunkArgs(string chunkFullName, long startPos, long endPos)
        {
            this.ChunkFullName = chunkFullName;
            this.StartPos = startPos;
            this.EndPos = endPos;
        }

        public long StartPos { get; set; }
        public long EndPos { get; set; }
    }
}
