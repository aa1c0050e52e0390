/*
 * Describes one node: its physical path and node path, type, inclusion flag, lifetime status,
 * modification time and hash. It also tracks per-core scan progress as three ScanAppType flag
 * sets, plus the highest issue level recorded. The mutators move core flags between the to-scan,
 * scanning and scanned sets, and raise or reset the issue level. MessagePack stores the node under
 * integer keys 0 to 10, and both serializers rebuild it through the attributed constructor.
 */
using System;
using System.Linq;
using AI.Common;
using MessagePack;
using Messages.DataContracts.Enums;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using AI.Domain.Issue;
using Messages.DataContracts.VFS.Enums;

namespace Messages.DataContracts.VFS
{
   [MessagePackObject(false)]
   public sealed class Node
   {
      /// <summary>
      /// Volatile, so a read on another thread sees the latest value written to each field.
      /// </summary>
      private volatile ScanAppType _scanByCores;
      private volatile ScanAppType _scanningByCores;
      private volatile ScanAppType _scannedByCores;
      private volatile IssueLevel _maxIssueLevel;

      private Node(ScanAppType scanByCores, ScanAppType scanningByCores, ScanAppType scannedByCores, IssueLevel maxIssueLevel)
      {
	      _scanByCores = scanByCores;
	      _scanningByCores = scanningByCores;
	      _scannedByCores = scannedByCores;
	      _maxIssueLevel = maxIssueLevel;
      }

      /// <summary>
      /// Rebuilds a node with its full scan state. NodeType, IncludeInScan, LifeTimeStatus,
      /// LastModifiedDate and Hash are not parameters, so they come in through their setters.
      /// </summary>
      [SerializationConstructor, JsonConstructor]
      public Node(string physicalPath, string nodePath, IssueLevel maxIssueLevel, ScanAppType scanByCores, ScanAppType scanningByCores, ScanAppType scannedByCores)
      {
         PhysicalPath = physicalPath;
         NodePath = nodePath;

	      _scanByCores = scanByCores;
	      _scanningByCores = scanningByCores;
	      _scannedByCores = scannedByCores;
	      _maxIssueLevel = maxIssueLevel;
      }

      /// <summary>
      /// Starts a node that only knows which cores should scan it; the scanning and scanned sets
      /// and the issue level keep their default zero values.
      /// </summary>
      public Node(string physicalPath, string nodePath, ScanAppType scanByCores)
      {
	      PhysicalPath = physicalPath;
	      NodePath     = nodePath;

	      _scanByCores = scanByCores;
      }

      [Key(0)]
      public string PhysicalPath { get; }

      [Key(1)]
      public string NodePath { get; }

      [Key(2)]
      public IssueLevel MaxIssueLevel => _maxIssueLevel;

      [Key(3)]
      public ScanAppType ScanByCores => _scanByCores; // Этот узел нужно сканировать этими ядрами

      [Key(4)]
      public ScanAppType ScanningByCores => _scanningByCores; //Этот узел сейчас сканируется этими ядрами

      [Key(5)]
      public ScanAppType ScannedByCores => _scannedByCores; // Этот узел просканирован этими ядрами



      [Key(6)]
      public NodeType NodeType { get; set; }

      [Key(7)]
      public bool IncludeInScan { get; set; }


      [Key(8)]
      public LifeTimeStatus LifeTimeStatus { get; set; }

      [Key(9)]
      public long LastModifiedDate { get; set; }

      [Key(10)]
      public byte[] Hash { get; set; }

      public void ShouldScanByCore(ScanAppType core)
      {
         _scanByCores |= core;
      }

      public void ShouldNotScanByCore(ScanAppType core)
      {
         // The casts through UInt16 let the bitwise NOT act on the underlying integer. Example:
         // Configuration | PmTaint with PmTaint removed leaves Configuration.
         _scanByCores = (ScanAppType) ((UInt16) _scanByCores & ~(UInt16) core);
      }

      /// <summary>
      /// Removing the cores from the scanned set means a rescan withdraws their earlier completed
      /// state until SetScannedByCore runs again.
      /// </summary>
      public void SetScanningByCore(ScanAppType core)
      {
	      _scanningByCores |= core;
	      _scannedByCores  = (ScanAppType)((UInt16)_scannedByCores & ~(UInt16)core);
      }

      /// <summary>
      /// Example: with scanning Configuration | PmTaint, SetScannedByCore(PmTaint) leaves scanning
      /// as Configuration and adds PmTaint to scanned.
      /// </summary>
      public void SetScannedByCore(ScanAppType core)
      {
	      _scanningByCores = (ScanAppType)((UInt16)_scanningByCores & ~(UInt16)core);
	      _scannedByCores  |= core;
      }

      public void UpdateIssueLevel(IssueLevel level)
      {
	      // Keeps the higher of the stored and given levels by numeric value, so a lower level
	      // never lowers it; after construction only SkipIssueLevel resets it.
	      _maxIssueLevel = (IssueLevel)Math.Max((byte) _maxIssueLevel, (byte) level);
      }

	  /// <summary>
	  /// Устанавливает максимальный уровень Issue в LevelNone.
	  /// </summary>
      public void SkipIssueLevel()
      {
         _maxIssueLevel = IssueLevel.None;
      }

	  /// <summary>
	  /// Игнорировать все ядра
	  /// </summary>
      public void SkipScanByCore()
      {
         _scanByCores    = ScanAppType.None;
         _scanningByCores = ScanAppType.None;
         _scannedByCores  = ScanAppType.None;
      }

   }

   public class SerializeNodeWithoutMetadataContractResolver : DefaultContractResolver
   {
      /// <summary>
      /// One shared instance, so Json.NET's per-resolver contract cache is built only once.
      /// </summary>
      public static readonly SerializeNodeWithoutMetadataContractResolver Instance = new SerializeNodeWithoutMetadataContractResolver();

      private static System.Predicate<object> ShouldSerializeFalse = (instance) => false;
      protected override JsonProperty CreateProperty(System.Reflection.MemberInfo member, MemberSerialization memberSerialization)
      {
         var property = base.CreateProperty(member, memberSerialization);

         return property;
      }
   }
}
