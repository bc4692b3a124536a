namespace TORMETO.BaseFramework
{
	/// <summary>
	/// アプリケーションの認証方式。
	/// </summary>
	public enum ApplicationCertifyType
	{
		/// <summary>OS 認証</summary>
		OS = 0,
		/// <summary>独自認証</summary>
		Original = 1,
	}
}
