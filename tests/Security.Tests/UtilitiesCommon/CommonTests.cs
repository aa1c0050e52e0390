/*
 * Unit tests for helpers from Utilities.Common that need no database: the command-line parser, the
 * AES wrapper, the comparers, the hash builder, the copy-name text and the StringBuilder pool.
 * Each test builds its inputs inline and checks outputs and edge cases.
 */
using System.Security.Cryptography;
using System.Text;
using Utilities.Common;
using Utilities.Common.Encryption;
using Utilities.Common.Extensions;

namespace Security.Tests.UtilitiesCommon;

public class CommonTests
{
    [Fact]
    public void ArgsParser_ReadsNamesValuesAndQuotes_FromTokensAndText()
    {
        // Names may use one dash or two; a quoted value is kept as one value without its quotes.
        var fromText = CommandLineArgsParser.GetArgs("-u http://host --Token 'a b' -v");
        var fromTokens = CommandLineArgsParser.GetArgs(new[] { "--project", "demo", "-flag" });

        Assert.Equal("http://host", fromText["u"]);
        // The indexer ignores prefix and case, so "--token" finds the argument written as --Token.
        Assert.Equal("a b", fromText["--token"]);
        Assert.True(fromText.Contains("v"));
        // A flag without a value is present, but its value is null.
        Assert.Null(fromText["v"]);
        // ToString rebuilds the argument as written, with its prefix and quotes.
        Assert.Equal("--Token 'a b'", fromText.Single(a => a.Name == "Token").ToString());
        Assert.Equal("demo", fromTokens["project"]);
        // With ignorePreffix false, the bare name no longer matches the argument written as
        // --project.
        Assert.False(fromTokens.TryGetValue("project", out _, ignorePreffix: false));

        // Text that starts with a value instead of a name throws in GetArgs, while TryGetArgs
        // returns false with null.
        Assert.Throws<ArgumentException>(() => CommandLineArgsParser.GetArgs("value -x"));
        Assert.False(CommandLineArgsParser.TryGetArgs("value", out var none));
        Assert.Null(none);
    }

    [Fact]
    public void AesCrypt_DecryptsWhatItEncrypts_AndAnotherKeyCannot()
    {
        var plain = Encoding.UTF8.GetBytes("secret settings");
        var crypt = new AesCrypt("initial-vector", "the key");

        var cipher = crypt.Encrypt(plain);

        Assert.NotEqual(plain, cipher);
        // The cipher length is a multiple of 16, the AES block size.
        Assert.Equal(0, cipher.Length % 16);
        // The same key and IV give the same cipher each time.
        Assert.Equal(cipher, crypt.Encrypt(plain));
        Assert.Equal(plain, new AesCrypt("initial-vector", "the key").Decrypt(cipher));
        // Decrypting with a different key is expected to throw CryptographicException.
        Assert.Throws<CryptographicException>(() => new AesCrypt("initial-vector", "other key").Decrypt(cipher));
    }

    [Fact]
    public void Comparers_CompareByContentAndByDelegate()
    {
        byte[] left = { 1, 2, 3 }, same = { 1, 2, 3 }, other = { 1, 2, 4 };

        Assert.True(BinaryEqualityComparer.Instance.Equals(left, same));
        Assert.False(BinaryEqualityComparer.Instance.Equals(left, other));
        // Null is unequal to an array.
        Assert.False(BinaryEqualityComparer.Instance.Equals(left, null));
        Assert.Equal(BinaryEqualityComparer.Instance.GetHashCode(left), BinaryEqualityComparer.Instance.GetHashCode(same));
        // For these two arrays, which differ only in the last byte, the hashes are expected to
        // differ.
        Assert.NotEqual(BinaryEqualityComparer.Instance.GetHashCode(left), BinaryEqualityComparer.Instance.GetHashCode(other));

        var byLength = new AnonymousComparer<string>((x, y) => x.Length.CompareTo(y.Length));
        Assert.Equal(new[] { "a", "bb", "ccc" }, new[] { "ccc", "a", "bb" }.OrderBy(s => s, byLength));
        // The hash upper-cases the text so that it agrees with the equality: "A" and "a" hash
        // alike, and Distinct keeps one of them.
        var ignoreCase = new AnonymousEqualityComparer<string>((x, y) => x.OrdinalIgnoreCaseEquals(y), s => s.ToUpperInvariant().GetHashCode());
        Assert.Single(new[] { "A", "a" }.Distinct(ignoreCase));
    }

    [Fact]
    public void HashCodeComputer_HashesTheSameInputTheSame_AndCaseOnlyWhenAsked()
    {
        // Chains an int, a bool, the text and a null array; the null must be accepted.
        byte[] Hash(string text, bool ignoreCase) => new HashCodeComputer(SHA1.Create()).Add(1).Add(true).Add(text, ignoreCase).Add((byte[])null).GetHash();

        Assert.Equal(Hash("Name", false), Hash("Name", false));
        Assert.NotEqual(Hash("Name", false), Hash("name", false));
        Assert.Equal(Hash("Name", true), Hash("name", true));
        // 20 bytes is the length of a SHA-1 digest.
        Assert.Equal(20, Hash("x", false).Length);
    }

    [Fact]
    public void CopyText_CountsAnUnnumberedCopyAsTheFirst()
    {
        // A plain name gets "(copy)", which counts as copy 1, so copying it again gives "copy 2"
        // and then "copy 3".
        Assert.Equal("a (copy)", LocalizedObjectCopyText.Create("a"));
        Assert.Equal("a (copy 2)", LocalizedObjectCopyText.Create("a (copy)"));
        Assert.Equal("a (copy 3)", LocalizedObjectCopyText.Create("a (copy 2)"));
    }

    [Fact]
    public void StringBuilderPool_ReturnAndFree_GivesTheTextAndPutsTheBuilderBack()
    {
        var builder = StringBuilderPool.Allocate();
        builder.Append("text");

        Assert.Equal("text", StringBuilderPool.ReturnAndFree(builder));
        // ReturnAndFree clears the builder, and the next Allocate hands back the same instance.
        Assert.Equal(0, builder.Length);
        Assert.Same(builder, StringBuilderPool.Allocate());
    }
}
