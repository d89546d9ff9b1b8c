/*
 * Receives an operation's typed outcome, constrained to implementers of Result.
 */
namespace Com.Google.Android.Gms.Common.Api
{
	public interface ResultCallback<R> where R : global::Com.Google.Android.Gms.Common.Api.Result
	{	
		void onResult(R arg_Result_1);
	}
}
