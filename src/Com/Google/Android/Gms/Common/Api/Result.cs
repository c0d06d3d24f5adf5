/*
 * Contract for Play services call results: each result reports its request's Status through
 * getStatus.
 */
#pragma warning disable 1591

namespace Com.Google.Android.Gms.Common.Api
{
	// Metadata.xml XPath interface reference: path="/api/package[@name='com.google.android.gms.common.api']/interface[@name='Result']"
	public partial interface Result
	{
		Com.Google.Android.Gms.Common.Api.Status getStatus();
	}
}
