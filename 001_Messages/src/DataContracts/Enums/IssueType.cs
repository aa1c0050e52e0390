using System;
using Messages.DataContracts.SwaggerDocumentationAttributes;

namespace Messages.DataContracts.Enums;

/// <summary>
/// Тип проблемы, обнаруженной при сканировании.
/// Note: При обновлении добавлять скрипт для обновления в таблицу.
/// </summary>
/// <remarks>
/// Serializes using EnumDescriptionConverter.
/// </remarks>
public enum IssueType : byte
{
    /// <summary>
    /// Не определена.
    /// </summary>
    Unknown = 0,

    /// <summary>
    /// Векторная уязвимость решения.
    /// </summary>
    Vulnerability = 1,

    /// <summary>
    /// Скалярная уязвимость решения.
    /// </summary>
    Weakness = 2,

    /// <summary>
    /// Ошибка конфигурации.
    /// </summary>
    Configuration = 3,

    /// <summary>
    /// Сигнатура.
    /// </summary>
    Fingerprint = 4,

    /// <summary>
    /// Выявленная BlackBox-ом уязвимость.
    /// </summary>
    BlackBox = 5,

    /// <summary>
    /// Обнаружено совпадение с yara-правилом.
    /// </summary>
    [Obsolete("not used in current version")]
    YaraMatch = 6,

    /// <summary>
    /// Паттерн.
    /// </summary> 
    Pygrep = 7,

    /// <summary>
    /// Сигнатуры дефектов для сторонних компонентов - 3rd-Party components
    /// </summary>
    Sca = 8,

    /// <summary>
    /// Сигнатура сторонних компонентов - 3rd-Party components
    /// </summary>
    FingerprintSca = 9,

    /// <summary>
    /// Уязвимость обнаружена автоаудитом (smart contracts)
    /// </summary>
    [IgnoreEnumValue]
    Slither = 99
}
