/*
 * Adds a preformatted message to a scan error, passing every other value unchanged to the
 * ScanError base constructor it mirrors and storing only FormattedMessage itself.
 */
using System;
using Newtonsoft.Json;
using Messages.Errors;
using Utilities.Common;
using Utilities.Common.Extensions;
using AI.Common;
using MessagePack;
using Messages.AI2;
using Messages.Cxx.DataContracts.Configuration;
using Messages.DataContracts.Enums;
using Messages.Serialization;
using Newtonsoft.Json.Converters;
using Messages.Converters;

namespace Messages.DataContracts
{
    public class FormattedScanError : ScanError
    {
        public FormattedScanError(Guid id, byte[] hash, Guid scanResultId, string errorType, ErrorBase error, string message, Stage scanStage, WorkType workType, string primaryFile, bool isCritical, ErrorLevel level, string formattedMessage)
    : base(id, hash, scanResultId, errorType, error, message, scanStage, workType, primaryFile, isCritical, level)
        {
            FormattedMessage = formattedMessage;
        }
        /// <summary>
        /// Unlike the first constructor, this one lets the base create a new Id and compute the
        /// hash from scanResult and the error.
        /// </summary>
        public FormattedScanError(ScanResult scanResult, ErrorBase error, string message, Stage scanStage, WorkType workType, string primaryFile, string formattedMessage, bool isCritical = false, ErrorLevel level = ErrorLevel.Error)
            : base(scanResult, error, message, scanStage, workType, primaryFile, isCritical, level)
        {
            FormattedMessage = formattedMessage;
        }

        /// <summary>
        /// Key 11 follows the base keys 0 to 10; the property has no setter, so only the
        /// constructors set it.
        /// </summary>
        [Key(11)]
        [JsonProperty("formattedMessage")]
        public string FormattedMessage { get; }
    }
}
