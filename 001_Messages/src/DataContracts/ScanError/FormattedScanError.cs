/*
 * Scan error that also carries a pre-formatted message next to the base fields, with one
 * constructor for stored data and one that builds a new error from a scan result.
 */
using System;
using AI.Domain.Scan.Enums;
using MessagePack;
using Messages.DataContracts.Enums;
using Messages.DataContracts.Errors.Abstract;
using Messages.DataContracts.ScanError.Abstract;
using Newtonsoft.Json;

namespace Messages.DataContracts.ScanError
{
    public class FormattedScanError : Abstract.ScanError
    {
        /// <summary>
        /// Stores every value as given, including the hash.
        /// </summary>
        public FormattedScanError(
            Guid id,
            byte[] hash,
            Guid scanResultId,
            string errorType,
            ErrorBase error,
            string message,
            Stage scanStage,
            WorkType workType,
            string primaryFile,
            bool isCritical,
            ErrorLevel level,
            string formattedMessage) :
            base(
                id,
                hash,
                scanResultId,
                errorType,
                error,
                message,
                scanStage,
                workType,
                primaryFile,
                isCritical,
                level
            )
        {
            this.FormattedMessage = formattedMessage;
        }

        /// <summary>
        /// The base constructor assigns Id and computes Hash; formattedMessage is not part of the
        /// hash, so errors differing only in formatted text share a hash.
        /// </summary>
        public FormattedScanError(
            ScanResult scanResult,
            ErrorBase error,
            string message,
            Stage scanStage,
            WorkType workType,
            string primaryFile,
            string formattedMessage,
            bool isCritical = false,
            ErrorLevel level = ErrorLevel.Error) :
            base(
                scanResult,
                error,
                message,
                scanStage,
                workType,
                primaryFile,
                isCritical,
                level
            )
        {
            this.FormattedMessage = formattedMessage;
        }

        /// <summary>
        /// Key 11 follows the base class keys 0 to 10.
        /// </summary>
        [Key(11)]
        [JsonProperty("formattedMessage")]
        public string FormattedMessage { get; }
    }
}
