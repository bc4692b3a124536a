namespace TORMETO.Hub;

/// <summary>プロキシの使用方法です。</summary>
public enum WebProxyMode
{
	/// <summary>システム (Windows) のプロキシ設定に従う。</summary>
	Autodetect,
	/// <summary>プロキシを使用しない。</summary>
	Direct,
	/// <summary>指定されたプロキシを使用する。</summary>
	Custom,
}
