/*
 * Names a group of entries inside a ProfileSettings. Remove takes the section out of the owner's
 * collection by name and marks the owner modified, so the next save leaves the section out.
 */
using System.Collections.Generic;

namespace TORMETO.BaseFramework
{
	/// <summary>
	/// プロファイルのセクション。
	/// </summary>
	public class ProfileSection
	{
		#region フィールド

		private readonly ProfileSettings m_Owner;

		#endregion

		#region コンストラクタ

		internal ProfileSection(ProfileSettings owner, string name)
		{
			this.m_Owner = owner;
			this.Name = name;
			// Each new entry is given the owning settings rather than this section, so its setters
			// flag the whole file as modified.
			this.Entries = new ProfileCollection<ProfileEntry>(entryName => new ProfileEntry(owner, entryName));
		}

		#endregion

		#region プロパティ

		/// <summary>
		/// セクション名。
		/// </summary>
		public string Name { get; private set; }

		/// <summary>
		/// エントリ（名前で引くと、なければ空のエントリを作ります）。
		/// </summary>
		public ProfileCollection<ProfileEntry> Entries { get; private set; }

		#endregion

		#region メソッド

		/// <summary>
		/// セクションを削除します。
		/// </summary>
		public void Remove()
		{
			this.m_Owner.Sections.Remove(this.Name);
			this.m_Owner.IsModified = true;
		}

		#endregion
	}
}
