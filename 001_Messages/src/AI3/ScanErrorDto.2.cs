/*
 * Typed scan error whose details are a known ErrorDetailsDto subclass; this is the concrete class
 * built for each registered detail type.
 */
using Messages.DataContracts;
using Newtonsoft.Json;

namespace Messages.AI3
{
    [MessagePack.MessagePackObject]
    public sealed class ScanErrorDto<T> : ScanErrorDto, IScanErrorDto<T>
        where T : ErrorDetailsDto
    {
        [JsonConstructor, MessagePack.SerializationConstructor]
        public ScanErrorDto(string errorType, T error, string message, bool isCritical, string physicalPath = null, ErrorLevel level = ErrorLevel.Error) 
            : base(errorType, error, message, isCritical, physicalPath, level)
        { }

        public ScanErrorDto(T error, string message, bool isCritical, string physicalPath = null, ErrorLevel level = ErrorLevel.Error) 
            : base(error, message, isCritical, physicalPath, level)
        { }

        /// <summary>
        /// Hides the base Error, which both serializers skip, and exposes it under MessagePack key
        /// 1 as T so the details are written with their concrete type.
        /// </summary>
        [MessagePack.Key(1)]
        public new T Error => (T)base.Error;

    }
}
