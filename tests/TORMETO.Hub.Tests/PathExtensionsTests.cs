/*
 * Checks the path helpers of TORMETO.FileWatcherLib on absolute paths built from plain segment
 * names, so each case runs the same on any OS. The helpers covered are ancestor and descendant
 * tests compared by whole segments, numbering of a taken file name, normalizing of an extension
 * against a default, and set, clear and test operations on FileWatcherChangeTypes flags. Only the
 * GetUniqueFilePath test touches the disk, and it works in its own temp subdirectory.
 */
using TORMETO.FileWatcherLib;
using Xunit;

namespace TORMETO.Hub.Tests;

/// <summary>Path helpers the watcher and the upload tool rest on (run with this OS's separator).</summary>
public class PathExtensionsTests
{
	/// <summary>
	/// Roots the segments at the root of the temp path's volume, so the result is absolute and uses
	/// this OS's separator. IsPathUpper rejects relative input, so this matters; GetFullPath
	/// normalizes the result.
	/// </summary>
	private static string P(params string[] names) => Path.GetFullPath(Path.Combine(new[] { Path.GetPathRoot(Path.GetTempPath())! }.Concat(names).ToArray()));

	/// <summary>
	/// IsPathRelative is expected true when either path equals or contains the other, in either
	/// order. The last case shows that a/b and ab share only a string prefix, which does not count
	/// as nesting.
	/// </summary>
	[Theory]
	[InlineData(new[] { "a", "b", "c" }, new[] { "a" }, true)]        // two levels up
	[InlineData(new[] { "a", "b" }, new[] { "a" }, true)]             // one level up
	[InlineData(new[] { "a", "b" }, new[] { "a", "b" }, true)]        // same
	[InlineData(new[] { "a" }, new[] { "a", "b", "c" }, true)]        // below
	[InlineData(new[] { "a", "b" }, new[] { "a", "c" }, false)]       // sibling
	[InlineData(new[] { "a", "b" }, new[] { "ab" }, false)]           // shared prefix only
	public void IsPathRelative_TellsNestedRootsInEitherDirection(string[] path1, string[] path2, bool expected)
		=> Assert.Equal(expected, P(path1).IsPathRelative(P(path2)));

	/// <summary>
	/// IsPathUpper asks whether the receiver is a strict ancestor of the argument, and IsPathLower
	/// asks the reverse. Equal paths and a mere prefix such as a versus ab both give false.
	/// </summary>
	[Fact]
	public void IsPathUpperAndLower_OnlyStrictDescendants()
	{
		Assert.True(P("a").IsPathUpper(P("a", "b", "c.txt")));
		Assert.False(P("a").IsPathUpper(P("a")));
		Assert.False(P("a").IsPathUpper(P("ab", "c.txt")));
		Assert.True(P("a", "b").IsPathLower(P("a")));
		Assert.False(P("a").IsPathLower(P("a", "b")));
		Assert.Throws<ArgumentException>(() => "relative".IsPathUpper(P("a")));
	}

	/// <summary>
	/// A free name comes back unchanged. With a.txt and a (1).txt taken, the next name is a
	/// (2).txt. Starting from a (1).txt also yields a (2).txt, not a second number appended to the
	/// first.
	/// </summary>
	[Fact]
	public void GetUniqueFilePath_NumbersTakenNames()
	{
		var dir = Directory.CreateTempSubdirectory("unique").FullName;
		var file = Path.Combine(dir, "a.txt");
		Assert.Equal(file, file.GetUniqueFilePath());
		File.WriteAllText(file, "");
		File.WriteAllText(Path.Combine(dir, "a (1).txt"), "");
		Assert.Equal(Path.Combine(dir, "a (2).txt"), file.GetUniqueFilePath());
		Assert.Equal(Path.Combine(dir, "a (2).txt"), Path.Combine(dir, "a (1).txt").GetUniqueFilePath());
	}

	/// <summary>
	/// Spaces and leading dots are trimmed and one dot is put back, so ..csv with a trailing space
	/// gives .csv and csv gives .csv. A value with nothing left after trimming, or null, falls back
	/// to the default.
	/// </summary>
	[Theory]
	[InlineData("..csv ", ".edocprops", ".csv")]
	[InlineData("csv", ".edocprops", ".csv")]
	[InlineData(" . ", ".edocprops", ".edocprops")]
	[InlineData(null, ".edocprops", ".edocprops")]
	public void ExtensionNormalize_AddsDotOrFallsBack(string extension, string defaultExtension, string expected)
		=> Assert.Equal(expected, extension.ExtensionNormalize(defaultExtension));

	/// <summary>
	/// Created|Changed has no bit beyond those two, so HasFlagOther stays false until Renamed is
	/// added. HasFlagOr needs any one listed flag and HasFlagAnd needs all of them.
	/// </summary>
	[Fact]
	public void ChangeTypeFlags_MergeAndTellOtherKinds()
	{
		var merged = FileWatcherChangeTypes.Created.FlagOn(FileWatcherChangeTypes.Changed);
		Assert.False(merged.HasFlagOther(FileWatcherChangeTypes.Created, FileWatcherChangeTypes.Changed));
		Assert.True(merged.FlagOn(FileWatcherChangeTypes.Renamed).HasFlagOther(FileWatcherChangeTypes.Created, FileWatcherChangeTypes.Changed));
		Assert.Equal(FileWatcherChangeTypes.Changed, merged.FlagOff(FileWatcherChangeTypes.Created));
		Assert.True(merged.HasFlagOr(FileWatcherChangeTypes.Deleted, FileWatcherChangeTypes.Changed));
		Assert.False(merged.HasFlagAnd(FileWatcherChangeTypes.Deleted, FileWatcherChangeTypes.Changed));
	}
}
