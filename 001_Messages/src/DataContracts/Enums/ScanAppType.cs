using System;
using Messages.DataContracts.SwaggerDocumentationAttributes;

namespace Messages.DataContracts.Enums
{
    /// <summary>
    /// Типы файлов.
    /// </summary>
    /// <remarks>
    /// Не менять без согласования (используется в базе).
    /// Не менять порядок (символы для дампов - а-я).
    /// Последовательность определяется удобством проверки условий в запросах.
    /// </remarks>
    [Flags]
    public enum ScanAppType : uint
    {
        /// <summary>
        /// Неизвестная.
        /// </summary>
        None = 0u,
    
        /// <summary>
        /// Двоичные файлы.
        /// </summary>
        [Obsolete]
        Binary = 0b_000000000000000000000001u,

        /// <summary>
        /// Конфигурационные файлы.
        /// </summary>
        Configuration = 0b_000000000000000000000010u,

        /// <summary>
        /// Файлы сигнатур.
        /// </summary>
        [Obsolete("not used in current version")]
        Fingerprint = 0b_000000000000000000000100u,

        /// <summary>
        /// Файлы для Java-компиляции.
        /// </summary>
        Java = 0b_000000000000000000001000u,

        /// <summary>
        /// Файлы для C#-компиляции.
        /// </summary>
        CSharpWinOnly = 0b_000000000000000000010000u,

        /// <summary>
        /// Файлы для PHP-компиляции.
        /// </summary>
        PHP = 0b_000000000000000000100000u,

        /// <summary>
        /// Файлы для PmTaint-компиляции.
        /// </summary>
        PmTaint = 0b_000000000000000001000000u,

        /// <summary>
        /// Сканирование сайта.
        /// </summary>
        BlackBox = 0b_000000000000000010000000u,

        /// <summary>
        /// Файлы исходного кода на JavaScript.
        /// </summary>
        JavaScript = 0b_000000000000000100000000u,

        /// <summary>
        /// Сканирование сторонних компонентов.
        /// </summary>
        DependencyCheck = 0b_000000000000001000000000u,

        /// <summary>
        /// Файлы исходного кода на Python.
        /// </summary>
        Python = 0b_000000000000010000000000u,

        /// <summary>
        /// Файлы исходного кода на Ruby.
        /// </summary>
        Ruby = 0b_000000000000100000000000u,

        /// <summary>
        /// Файлы исходного кода на Jsa.Net.
        /// </summary>
        JsaNet = 0b_000000000001000000000000u,

        /// <summary>
        /// Файлы исходного кода на GO.
        /// </summary>
        Go = 0b_000000000010000000000000u,

        /// <summary>
        /// Сканирование Pygrep.
        /// </summary>
        Pygrep = 0b_000000000100000000000000u,

        /// <summary>
        /// Файлы исходного кода на Solidity.
        /// </summary>
        [IgnoreEnumValue]
        Slither = 0b_000000001000000000000000u,

        /// <summary>
        /// Sca holds bit 16 (65536), the next after Slither's bit 15 (32768). The backing uint
        /// allows bits 0 to 31. Values combine as a set, for example Java | PHP = 8 | 32 = 40. The
        /// bits of the Obsolete members, Binary (bit 0) and Fingerprint (bit 2), are still defined,
        /// so stored masks that contain them keep their meaning. A new kind needs a bit no member
        /// uses yet, 17 or higher.
        /// </summary>
        Sca = 0b_000000010000000000000000u
    }
}
