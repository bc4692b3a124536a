/*
 * Loads a settings XML file into sections and entries and writes it back on Save, or on Dispose
 * once IsModified has been set. The constructor fills the collections through their indexers,
 * which create items on first use. Because it assigns Value directly instead of calling SetString,
 * loading does not mark the object modified. The Create methods only pick a folder through
 * GetCustomAppDataPath and a fixed file name.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace TORMETO.BaseFramework
{
	/// <summary>
	/// セクション・エントリ形式の設定ファイル（XML）。Save または変更後の Dispose で書き込みます。
	/// </summary>
	public sealed class ProfileSettings : IDisposable
	{
		#region フィールド

		private readonly string m_FilePath;

		#endregion

		#region コンストラクタ

		/// <summary>
		/// 設定ファイルを開きます（なければ空で始めます）。
		/// </summary>
		public ProfileSettings(string filePath)
		{
			this.m_FilePath = filePath;
			this.Sections = new ProfileCollection<ProfileSection>(name => new ProfileSection(this, name));
			if (File.Exists(filePath))
			{
				foreach (XElement section in XDocument.Load(filePath).Root.Elements("section"))
				{
					// Repeated section or entry names, in any letter case, merge into one item,
					// and a later entry value overwrites an earlier one.
					ProfileSection target = this.Sections[(string)section.Attribute("name")];
					foreach (XElement entry in section.Elements("entry"))
					{
						target.Entries[(string)entry.Attribute("name")].Value = entry.Value;
					}
				}
			}
		}

		#endregion

		#region プロパティ

		/// <summary>
		/// セクション（名前で引くと、なければ空のセクションを作ります）。
		/// </summary>
		public ProfileCollection<ProfileSection> Sections { get; private set; }

		/// <summary>
		/// 保存していない変更があるかどうか。
		/// </summary>
		internal bool IsModified { get; set; }

		#endregion

		#region 静的メソッド

		/// <summary>
		/// アプリケーション共通のプロファイルを開きます。
		/// </summary>
		public static ProfileSettings CreateCommonProfile(string appId)
		{
			return new ProfileSettings(Path.Combine(Tool.GetCustomAppDataPath(appId, Environment.SpecialFolder.CommonApplicationData), "CommonProfile.xml"));
		}

		/// <summary>
		/// アプリケーション共通のカスタムプロファイルを開きます。
		/// </summary>
		public static ProfileSettings CreateCustomCommonProfile(string appId)
		{
			return new ProfileSettings(Path.Combine(Tool.GetCustomAppDataPath(appId, Environment.SpecialFolder.CommonApplicationData), "CustomCommonProfile.xml"));
		}

		/// <summary>
		/// ユーザーごと（移動プロファイル）の設定を開きます。
		/// </summary>
		public static ProfileSettings CreateRoamingUserProfile(IClientProcess process)
		{
			string appId;
			// The application id is read from the client configuration reader, which is disposed
			// before the path is built.
			using (ApplicationConfigReader reader = ApplicationConfigReader.FromClient())
			{
				appId = reader.AppId;
			}
			return new ProfileSettings(Path.Combine(Tool.GetCustomAppDataPath(appId, Environment.SpecialFolder.ApplicationData), "UserProfile.xml"));
		}

		#endregion

		#region メソッド

		/// <summary>
		/// ファイルへ書き込みます。
		/// </summary>
		public void Save()
		{
			// Writes sections in first-use order as profile/section/entry elements, the same shape
			// the constructor reads. A section with no non-null entries is still written as an
			// empty element.
			XElement root = new XElement("profile",
				this.Sections.Select(section => new XElement("section", new XAttribute("name", section.Name),
					section.Entries.Where(entry => entry.Value != null)
						.Select(entry => new XElement("entry", new XAttribute("name", entry.Name), entry.Value)))));
			new XDocument(root).Save(this.m_FilePath);
			// Clearing the flag here keeps Dispose from writing the file a second time.
			this.IsModified = false;
		}

		/// <summary>
		/// 変更があれば書き込みます。
		/// </summary>
		public void Dispose()
		{
			if (this.IsModified)
			{
				this.Save();
			}
		}

		#endregion
	}
}
