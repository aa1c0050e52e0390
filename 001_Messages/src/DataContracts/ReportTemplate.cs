/*
 * Report template contract whose body is kept GZip-compressed and Base64-encoded in
 * CompressedData. Data compresses on set and decompresses on get, so only the compressed form is
 * serialized. An empty Guid id is replaced with a new one.
 */
using MessagePack;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;
using System.IO;
using System.IO.Compression;

namespace Messages.DataContracts
{
    [MessagePackObject]
    public class ReportTemplate
    {
        [SerializationConstructor, JsonConstructor]
        public ReportTemplate( Guid id)
        {
            // Guid.Empty is replaced by a fresh Guid, so a template never carries the empty id.
            Id = id==Guid.Empty ? Guid.NewGuid() : id;
        }

        public ReportTemplate():this(Guid.NewGuid())
        {
        }
       
        [Key("id")]
        public Guid Id { get; }
        [Key("name")]
        public string Name { get; set; }
        /// <summary>
        /// Nothing is stored here. Each get decompresses CompressedData again and each set
        /// recompresses it, and null maps to null in both directions. Both serializers ignore this
        /// property.
        /// </summary>
        [Key("data"),JsonIgnore,IgnoreMember]
        public string Data {
            get=> Unpack(CompressedData);
            set=> CompressedData = Pack(value);
        }

        [Key("compressedData")]
        public string CompressedData { get; set; }
        [Key("isReadOnly")]
        public bool IsReadOnly { get; set; }
        [Key("isFavorite")]
        public bool IsFavorite { get; set; }
        [Key("type"), JsonConverter(typeof(StringEnumConverter))]
        public ReportType Type { get; set; }
        [Key("outputFileName")]
        public string OutputFileName { get; set; }
        [Key("userCreatorId")]
        public Guid? UserCreatorId { get; set; }
        [Key("creationDate")]
        public DateTime CreationDate { get; set; }

        /// <summary>
        /// Converts text to UTF-8 bytes, GZips them and Base64-encodes the result. The GZipStream
        /// is disposed before ToArray so that its final block reaches the memory stream.
        /// </summary>
        public static string Pack(string dataToZip)
        {
            if (dataToZip == null)
                return null;

            var bytes = System.Text.Encoding.UTF8.GetBytes(dataToZip);
            using var mso = new MemoryStream();
            using (var gs = new GZipStream(mso, CompressionMode.Compress))
            {
                gs.Write(bytes, 0, bytes.Length);
            }
            return Convert.ToBase64String(mso.ToArray());

        }

        /// <summary>
        /// Reverses Pack. Convert.FromBase64String throws FormatException for input that is not
        /// Base64.
        /// </summary>
        public static string Unpack(string data)
        {
            if (data == null)
                return null;


            using var msi = new MemoryStream(Convert.FromBase64String(data));
            using MemoryStream mso = new MemoryStream();
            using (var gs = new GZipStream(msi, CompressionMode.Decompress))
            {
                CopyTo(gs, mso);
            }
            return System.Text.Encoding.UTF8.GetString(mso.ToArray());
        }

        /// <summary>
        /// Copies in 4096-byte chunks until Read returns 0, which marks the end of the decompressed
        /// data.
        /// </summary>
        static void CopyTo(Stream src, Stream dest)
        {
            byte[] bytes = new byte[4096];

            int cnt;

            while ((cnt = src.Read(bytes, 0, bytes.Length)) != 0)
            {
                dest.Write(bytes, 0, cnt);
            }
        }
    }
}
