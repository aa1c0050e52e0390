/*
 * Describes one virtual file system entry and tracks each analysis core's scan state in three
 * ScanAppType bit masks: should scan, scanning and scanned. The masks change through Interlocked
 * And/Or, so threads touching different cores' bits don't lose each other's updates. The highest
 * issue level seen is kept alongside. MessagePack reads and writes members by integer key, and
 * both serializers rebuild the masks through the full constructor.
 */
using System;
using System.Buffers.Text;
using System.Runtime.CompilerServices;
using System.Threading;
using AI.Common.PathUtils;
using MessagePack;
using Messages.DataContracts.Enums;
using Messages.DataContracts.VFS;
using Messages.DataContracts.VFS.Enums;
using Newtonsoft.Json;
using AI.Domain.Issue;

namespace Messages.DataContracts.VFS.Infrastructure
{
	[MessagePack.MessagePackObject(false)]
	public sealed class Node
	{
		/// <summary>
		/// The masks are stored as uint because Interlocked.Or and Interlocked.And work on integer
		/// fields, not on enums.
		/// </summary>
		private volatile uint _scanByCores;
		private volatile uint _scanningByCores;
		private volatile uint _scannedByCores;
		private volatile IssueLevel _maxIssueLevel;

		private Node(ScanAppType scanByCores, ScanAppType scanningByCores, ScanAppType scannedByCores, IssueLevel maxIssueLevel)
		{
			_scanByCores = (uint)scanByCores;
			_scanningByCores = (uint)scanningByCores;
			_scannedByCores = (uint)scannedByCores;
			_maxIssueLevel = maxIssueLevel;
		}

		/// <summary>
		/// Deserialization path: restores the paths and masks exactly as given, without trimming
		/// separators.
		/// </summary>
		[MessagePack.SerializationConstructor]
		[JsonConstructor]
		public Node(string physicalPath, string nodePath, IssueLevel maxIssueLevel,
			ScanAppType scanByCores, ScanAppType scanningByCores, ScanAppType scannedByCores)
		{
			PhysicalPath = physicalPath;
			NodePath = nodePath;
			_scanByCores = (uint)scanByCores;
			_scanningByCores = (uint)scanningByCores;
			_scannedByCores = (uint)scannedByCores;
			_maxIssueLevel = maxIssueLevel;
		}

		/// <summary>
		/// Creation path: both paths go through CutLastTrailingSlash, so keys match the
		/// no-trailing-separator form. The scanning and scanned masks start at zero, and the issue
		/// level starts at its default.
		/// </summary>
		public Node(string physicalPath, string nodePath, ScanAppType scanByCores)
		{
			physicalPath = physicalPath.AsPath().CutLastTrailingSlash().ToString();
			PhysicalPath = physicalPath;

			nodePath = nodePath.AsPath().CutLastTrailingSlash().ToString();
			NodePath = nodePath;

			_scanByCores = (uint)scanByCores;
		}

		/// <summary>
		/// Physical path to node (without trailing separator)
		/// </summary>
		[MessagePack.Key(0)]
		public string PhysicalPath { get; set; }

		/// <summary>
		/// Relative path of node (without trailing separator)
		/// </summary>
		[MessagePack.Key(1)]
		public string NodePath { get; }

		[MessagePack.Key(2)]
		public IssueLevel MaxIssueLevel => _maxIssueLevel;

		[MessagePack.Key(3)]
		public ScanAppType ScanByCores => (ScanAppType)_scanByCores;

		[MessagePack.Key(4)]
		public ScanAppType ScanningByCores => (ScanAppType)_scanningByCores;

		[MessagePack.Key(5)]
		public ScanAppType ScannedByCores => (ScanAppType)_scannedByCores;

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
			Interlocked.Or(ref _scanByCores, (uint)core);
		}

		/// <summary>
		/// Clears only the given bits. For example, mask 0b101 with core 0b100 leaves 0b001.
		/// </summary>
		public void ShouldNotScanByCore(ScanAppType core)
		{
			Interlocked.And(ref _scanByCores, ~(uint)core);
		}

		/// <summary>
		/// Marks the core as in progress and clears its done bit, so a rescan doesn't look
		/// finished. For example, scanned 0b11 with core 0b01 ends as scanned 0b10. Between the two
		/// atomic steps, a reader can briefly see the bit in both masks.
		/// </summary>
		public void SetScanningByCore(ScanAppType core)
		{
			Interlocked.Or(ref _scanningByCores, (uint)core);
			Interlocked.And(ref _scannedByCores, ~(uint)core);
		}

		/// <summary>
		/// Moves the core's bit from in progress to done. Between the two steps, a reader can
		/// briefly see the bit in neither mask.
		/// </summary>
		public void SetScannedByCore(ScanAppType core)
		{
			Interlocked.And(ref _scanningByCores, ~(uint)core);
			Interlocked.Or(ref _scannedByCores, (uint)core);
		}

		/// <summary>
		/// Keeps the larger level by its byte value. For example, stored 2 and given 1 leaves 2.
		/// </summary>
		public void UpdateIssueLevel(IssueLevel level)
		{
			_maxIssueLevel = (IssueLevel)Math.Max((byte)_maxIssueLevel, (byte)level);
		}

		public void SkipIssueLevel() => _maxIssueLevel = default;

		public void SkipScanByCore()
		{
			_scanByCores = 0;
			_scanningByCores = 0;
			_scannedByCores = 0;
		}

		/// <summary>
		/// Drops the core's request and in-progress bits but leaves its scanned bit set.
		/// </summary>
		public void SkipScanByCore(ScanAppType core)
		{
			ShouldNotScanByCore(core);
			Interlocked.And(ref _scanningByCores, ~(uint)core);
		}
	}
}
