/// <summary>
/// Which ad networks AdmobScript uses; the ad server sends it as a number.
/// </summary>
public enum OpAdMode
{
	Admob,
	AdmobOnly,
	UnityAdOnly,
	AmazonAd
}
