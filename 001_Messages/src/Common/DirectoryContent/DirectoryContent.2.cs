/*
 * Holds one node of a directory tree: a name, child nodes, file names and a flag saying whether
 * the node has content. It is serialized both by MessagePack under integer keys and by Json.NET
 * through its private fields. Any of the collections may be null, and the public Directories and
 * Files properties turn null into an empty array. The Add methods and SetHasContent change the
 * node in place and return it, so calls can be chained.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using MessagePack;

namespace Messages.Common.DirectoryContent
{
    [MessagePackObject]
    public sealed class DirectoryContent
    {
        /// <summary>
        /// Shared node with no collections and HasContent false, so the IsEmpty extension reports
        /// true for it.
        /// </summary>
        public static readonly DirectoryContent Empty = new DirectoryContent(string.Empty, false);

        /// <summary>
        /// Id даём очень короткий, чтобы потом не тратить время на (де)серрилизацию
        /// </summary>
        [Key(0)]
        public readonly string Name;

        [Key(1)]
        [JsonProperty]
        private readonly IReadOnlyCollection<DirectoryContent> _directories;

        [Key(2)]
        [JsonProperty]
        private readonly IReadOnlyCollection<string> _files;

        [Key(3)]
        [JsonProperty]
        private bool _hasContent;

        /// <summary>
        /// Both collections are stored by reference, null included, and hasChildren becomes the
        /// content flag that key 3 carries.
        /// </summary>
        [JsonConstructor]
        [SerializationConstructor]
        public DirectoryContent(string name, IReadOnlyCollection<DirectoryContent> directories,
            IReadOnlyCollection<string> files, bool hasChildren)
        {
            Name = name;
            _directories = directories;
            _files = files;
            _hasContent = hasChildren;
        }

        public DirectoryContent(string name, bool hasContent) : this(name, null, null, hasContent)
        {
        }

        public DirectoryContent(string name) : this(name, null, null, false)
        {
        }

        [IgnoreMember, JsonIgnore]
        public bool HasContent => _hasContent;

        [IgnoreMember, JsonIgnore]
        public IReadOnlyCollection<DirectoryContent> Directories => _directories ?? Array.Empty<DirectoryContent>();

        [IgnoreMember, JsonIgnore]
        public IReadOnlyCollection<string> Files => _files ?? Array.Empty<string>();

        public DirectoryContent AddDirectory(DirectoryContent directory)
        {
            // The flag is set even when nothing is added: with a null collection the type test
            // fails and the directory is dropped, as happens for nodes made by the two shorter
            // constructors.
            _hasContent = true;
            if (_directories is ICollection<DirectoryContent> directories)
            {
                directories.Add(directory);
            }

            return this;
        }
        public DirectoryContent AddFile(string file)
        {
            _hasContent = true;
            if (_files is ICollection<string> files)
            {
                files.Add(file);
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
