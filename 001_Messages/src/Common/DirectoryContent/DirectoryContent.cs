/*
 * A tree node for a directory: a name, child directories, file names and a flag saying whether
 * anything is inside. MessagePack (keys 1 to 3) and JSON both serialize the private fields
 * directly, while the public getters are left out of both formats and return empty collections in
 * place of null. The Add methods always set the flag but append only when the backing collection
 * is an ICollection; the short constructors leave both collections null, so adding to such a node
 * only sets the flag.
 */
using MessagePack;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Messages.Common.DirectoryContent
{
    [MessagePackObject]
    public sealed class DirectoryContent
    {
        public static readonly DirectoryContent Empty = new(string.Empty, false);

        [Key(1)]
        [JsonProperty]
        private readonly IReadOnlyCollection<DirectoryContent> _directories;

        [Key(2)]
        [JsonProperty]
        private readonly IReadOnlyCollection<string> _files;

        [Key(3)]
        [JsonProperty]
        private bool _hasContent;

        [Key(0)]
        public readonly string Name;

        [SerializationConstructor, JsonConstructor]
        public DirectoryContent(string name, IReadOnlyCollection<DirectoryContent> directories, IReadOnlyCollection<string> files, bool hasChildren)
        {
            Name = name;
            _directories = directories;
            _files = files;
            // hasChildren is stored as given and is not checked against the collections passed in.
            _hasContent = hasChildren;
        }

        public DirectoryContent(string name, bool hasContent) : this(name, null, null, hasContent)
        {
        }

        public DirectoryContent(string name) : this(name, null, null, false)
        {
        }

        [IgnoreMember]
        [JsonIgnore]
        public bool HasContent => _hasContent;

        [IgnoreMember]
        [JsonIgnore]
        public IReadOnlyCollection<DirectoryContent> Directories => _directories ?? [];

        [IgnoreMember]
        [JsonIgnore]
        public IReadOnlyCollection<string> Files => _files ?? [];

        public DirectoryContent AddDirectory(DirectoryContent directory)
        {
            _hasContent = true;
            // A null field fails this type test, so the item is dropped while the flag still turns
            // true.
            if (_directories is ICollection<DirectoryContent> collection)
            {
                collection.Add(directory);
            }

            return this;
        }

        public DirectoryContent AddFile(string file)
        {
            _hasContent = true;
            if (_files is ICollection<string> collection)
            {
                collection.Add(file);
            }

            return this;
        }

        public DirectoryContent SetHasContent()
        {
            _hasContent = true;
            return this;
        }
    }
}
