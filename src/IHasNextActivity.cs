/*
 * Single-method contract; TopVideosListFragment implements it and passes itself to
 * InterstitialService.
 */
namespace Cheesesquare
{
	public interface IHasNextActivity
	{
		void NextActivity ();
	}
}
