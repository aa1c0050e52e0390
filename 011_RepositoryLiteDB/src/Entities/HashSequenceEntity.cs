/*
 * Plain record pairing an integer Id with a Hash string.
 */
namespace Repository.LiteDB.Entities
{
    public class HashSequenceEntity
    {
        public int Id { get; set; }
        public string Hash { get; set; }
    }
}
