/*
 * Contract for an operation outcome that reports its status object.
 */
namespace Com.Google.Android.Gms.Common.Api
{
	public interface Result
	{	
		global::Com.Google.Android.Gms.Common.Api.Status getStatus();
	}
}
