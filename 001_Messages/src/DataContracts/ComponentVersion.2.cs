using System;
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;
using AI.Common;
using Messages.DataContracts.PmTaint;
using MessagePack;
using Newtonsoft.Json;
using Utilities.Common.Extensions;

namespace Messages.DataContracts;

/// <summary>
///     Структура, представляющая сведения о версии компоненте.
/// </summary>
[DebuggerDisplay("{Type}: {Version}")]
[MessagePackObject]
public sealed class ComponentVersion : IEquatable<ComponentVersion>
{
    [JsonConstructor]
    [SerializationConstructor]
    public ComponentVersion(string type, string version)
    {
        Type = type;
        Version = version;
    }

    /// <summary>
    ///     Получает тип компоненты
    /// </summary>
    [Key("type")]
    public string Type { get; }

    /// <summary>
    ///     Получает версию компоненты, отличную от null
    /// </summary>
    [Key("version")]
    public string Version { get; }

    /// <summary>
    ///     Возвращает версию, которая соотвествет шаблону 0.0.0.0 (основная версия,
    ///     версия языка, версия разработчика, версия патча)
    /// </summary>
    /// <returns></returns>
    public string NormalizedVersion()
    {
        // Null or empty comes back unchanged, without throwing.
        if (string.IsNullOrEmpty(Version))
        {
            return Version;
        }

        var m = Regex.Match(Version, @"^\d+\.\d+\.\d+\.\d+");
        if (!m.Success)
        {
            throw new InvalidDataException(Version);
        }

        return m.Value;
    }

    public override int GetHashCode()
    {
        // The fixed seed and ordinal comparers match the ordinal checks in Equals.
        var hc = new AI.Common.HashCode(-436524599);
        hc = hc.Add(Type, StringComparer.Ordinal);
        return (int)hc.Add(Version, StringComparer.Ordinal);
    }

    public bool Equals(ComponentVersion other)
    {
        return other != null && Type.OrdinalEquals(other.Type) && Version.OrdinalEquals(other.Version);
    }
}
