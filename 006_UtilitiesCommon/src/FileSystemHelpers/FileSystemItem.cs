namespace Utilities.Common.FileSystemHelpers
{
	using System;
	using System.Collections.Generic;

	/// <summary>
	/// FileSystemItem
	/// </summary>
	public readonly struct FileSystemItem : IEquatable<FileSystemItem>
	{
		/// <summary>
		/// The depth
		/// </summary>
		public readonly int Depth;

		/// <summary>
		/// The parent
		/// </summary>
		public readonly string Parent;

		/// <summary>
		/// The physical path
		/// </summary>
		public readonly string PhysicalPath;

		/// <summary>
		/// The name
		/// </summary>
		public readonly string Name;

		/// <summary>
		/// The creation time
		/// </summary>
		public readonly DateTime CreationTime;

		/// <summary>
		/// The last access time
		/// </summary>
		public readonly DateTime LastAccessTime;

		/// <summary>
		/// The last write time
		/// </summary>
		public readonly DateTime LastWriteTime;

		/// <summary>
		/// Size of the file.
		/// </summary>
		public readonly long FileSize;

		/// <summary>
		/// Initializes a new instance of the <see cref="FileSystemItem"/> struct.
		/// </summary>
		/// <param name="depth">The depth.</param>
		/// <param name="parent">The parent.</param>
		/// <param name="physicalPath">The physical path.</param>
		/// <param name="name">The name.</param>
		/// <param name="creationTime">The creation time.</param>
		/// <param name="lastAccessTime">The last access time.</param>
		/// <param name="lastWriteTime">The last write time.</param>
		/// <param name="fileSize">Size of the file.</param>
		public FileSystemItem(int depth, string parent, string physicalPath, string name, DateTime creationTime, DateTime lastAccessTime, DateTime lastWriteTime, long fileSize)
		{
			// Stores the values as given, with no checks. A default instance has null Parent,
			// PhysicalPath and Name, zero Depth and FileSize, and DateTime.MinValue times. The
			// walker treats a null PhysicalPath as meaning no item.
			this.Depth = depth;
			this.Parent = parent;
			this.PhysicalPath = physicalPath;
			this.Name = name;
			this.CreationTime = creationTime;
			this.LastAccessTime = lastAccessTime;
			this.LastWriteTime = lastWriteTime;
			this.FileSize = fileSize;
		}

		/// <summary>Returns a value that indicates whether two <see cref="FileSystemItem" /> values are equal.</summary>
		/// <param name="left">The first value to compare.</param>
		/// <param name="right">The second value to compare.</param>
		/// <returns>
		///   <see langword="true" /> if the <paramref name="left" /> and <paramref name="right" /> parameters are equal; otherwise, <see langword="false" />.</returns>
		public static bool operator ==(FileSystemItem left, FileSystemItem right)
		{
			// Equality compares all eight fields. Two items for the same path are unequal if they
			// were read with different CreateOptions or at different times. String comparison here
			// is ordinal and case-sensitive.
			return left.Equals(right);
		}

		/// <summary>Returns a value that indicates whether two <see cref="FileSystemItem" /> values are different.</summary>
		/// <param name="left">The first value to compare.</param>
		/// <param name="right">The second value to compare.</param>
		/// <returns>
		///   <see langword="true" /> if the <paramref name="left" /> and <paramref name="right" /> parameters are not equal; otherwise, <see langword="false" />.</returns>
		public static bool operator !=(FileSystemItem left, FileSystemItem right)
		{
			// Defined through == so the two operators can never disagree.
			return !(left == right);
		}

		/// <summary>
		/// Determines whether the specified <see cref="object" />, is equal to this instance.
		/// </summary>
		/// <param name="obj">The <see cref="object" /> to compare with this instance.</param>
		/// <returns>
		///   <c>true</c> if the specified <see cref="object" /> is equal to this instance; otherwise, <c>false</c>.
		/// </returns>
		public override bool Equals(object obj) => obj is FileSystemItem other && this.Equals(other);

		/// <summary>
		/// Determines whether the specified <see cref="FileSystemItem" />, is equal to this instance.
		/// </summary>
		/// <param name="other">The other.</param>
		/// <returns>
		///   <c>true</c> if the specified <see cref="FileSystemItem" /> is equal to this instance; otherwise, <c>false</c>.
		/// </returns>
		public bool Equals(FileSystemItem other)
			=> this.Depth == other.Depth &&
			   this.Parent == other.Parent &&
			   this.PhysicalPath == other.PhysicalPath &&
			   this.Name == other.Name &&
			   this.CreationTime == other.CreationTime &&
			   this.LastAccessTime == other.LastAccessTime &&
			   this.LastWriteTime == other.LastWriteTime &&
			   this.FileSize == other.FileSize;

		/// <summary>
		/// Gets the hash code.
		/// </summary>
		/// <returns>
		/// The hash code.
		/// </returns>
		public override int GetHashCode()
		{
			// Every field compared in Equals must also be folded in here, or equal items could
			// hash differently. The multiply-add wraps on overflow in the default unchecked
			// context. EqualityComparer<string>.Default hashes a null string to 0.
			var hash = 565250615;
			hash = (hash * -1521134295) + this.Depth.GetHashCode();
			hash = (hash * -1521134295) + EqualityComparer<string>.Default.GetHashCode(this.Parent);
			hash = (hash * -1521134295) + EqualityComparer<string>.Default.GetHashCode(this.PhysicalPath);
			hash = (hash * -1521134295) + EqualityComparer<string>.Default.GetHashCode(this.Name);
			hash = (hash * -1521134295) + this.CreationTime.GetHashCode();
			hash = (hash * -1521134295) + this.LastAccessTime.GetHashCode();
			hash = (hash * -1521134295) + this.LastWriteTime.GetHashCode();
			hash = (hash * -1521134295) + this.FileSize.GetHashCode();
			return hash;
		}

		/// <summary>
		/// Convert to string and only show physical path
		/// </summary>
		/// <returns>
		/// present as physical path
		/// </returns>
		public override string ToString() => this.PhysicalPath;
	}
}
