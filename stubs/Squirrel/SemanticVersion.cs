// Stand-in for Clowd.Squirrel 2.x (namespace Squirrel), which no registry here serves.
// SemanticVersion: the version handed to the hooks and carried by release entries; the upload tool
// only compares it (App.UpdateAppAsync) and prints it.
using System;
using System.Linq;

namespace Squirrel
{
    /// <summary>A version "major.minor.patch[.revision][-prerelease]".</summary>
    public sealed class SemanticVersion : IComparable<SemanticVersion>
    {
        private readonly Version m_Version;
        private readonly string m_Release;
        private readonly string m_Text;

        /// <summary>Parses <paramref name="version"/>; throws <see cref="FormatException"/> when it is not a version.</summary>
        public SemanticVersion(string version)
        {
            if (string.IsNullOrWhiteSpace(version)) throw new FormatException("バージョンが空です。");
            m_Text = version.Trim();
            var core = m_Text.Split('+')[0];
            var dash = core.IndexOf('-');
            m_Release = dash < 0 ? string.Empty : core[(dash + 1)..];
            var numbers = (dash < 0 ? core : core[..dash]).Split('.');
            if (numbers.Length == 1) numbers = numbers.Append("0").ToArray();
            m_Version = Version.Parse(string.Join(".", numbers));
        }

        /// <summary>Creates a version from a <see cref="Version"/>.</summary>
        public SemanticVersion(Version version) : this(version.ToString(3)) { }

        /// <summary>Parses a version, or returns null when it is not one.</summary>
        public static SemanticVersion TryParse(string version)
        {
            try { return new SemanticVersion(version); } catch (Exception) { return null; }
        }

        /// <inheritdoc/>
        public int CompareTo(SemanticVersion other)
        {
            if (other is null) return 1;
            var c = m_Version.CompareTo(other.m_Version);
            if (c != 0) return c;
            // A pre-release sorts before the release of the same number.
            if (m_Release.Length == 0) return other.m_Release.Length == 0 ? 0 : 1;
            if (other.m_Release.Length == 0) return -1;
            return string.CompareOrdinal(m_Release, other.m_Release);
        }

        /// <inheritdoc/>
        public override bool Equals(object obj) => obj is SemanticVersion v && CompareTo(v) == 0;

        /// <inheritdoc/>
        public override int GetHashCode() => m_Version.GetHashCode();

        /// <inheritdoc/>
        public override string ToString() => m_Text;

        private static int Compare(SemanticVersion a, SemanticVersion b) => a is null ? (b is null ? 0 : -1) : a.CompareTo(b);

        /// <summary>Compares two versions; null sorts first.</summary>
        public static bool operator <(SemanticVersion a, SemanticVersion b) => Compare(a, b) < 0;
        /// <summary>Compares two versions; null sorts first.</summary>
        public static bool operator >(SemanticVersion a, SemanticVersion b) => Compare(a, b) > 0;
        /// <summary>Compares two versions; null sorts first.</summary>
        public static bool operator <=(SemanticVersion a, SemanticVersion b) => Compare(a, b) <= 0;
        /// <summary>Compares two versions; null sorts first.</summary>
        public static bool operator >=(SemanticVersion a, SemanticVersion b) => Compare(a, b) >= 0;
    }
}
