#pragma warning disable 1591
[assembly: global::Android.Runtime.ResourceDesignerAttribute("Cheesesquare.Resource", IsApplication=true)]

namespace Cheesesquare
{
	public partial class Resource
	{
		public partial class Drawable
		{
			public const int icon = 2130837504;
		}

		public partial class Id
		{
			public const int adContainer = 2131099648;
			public const int ContentText = 2131099649;
			public const int favoriteButton = 2131099650;
			public const int favorites = 2131099651;
			public const int ImageView = 2131099652;
			public const int playButton = 2131099653;
			public const int player = 2131099654;
			public const int PublishedAt = 2131099655;
			public const int SupportingText = 2131099656;
			public const int tabs = 2131099657;
			public const int Thumb = 2131099658;
			public const int Time = 2131099659;
			public const int TimeText = 2131099660;
			public const int Title = 2131099661;
			public const int toolbar = 2131099662;
			public const int videosListView = 2131099663;
			public const int ViewCount = 2131099664;
			public const int viewpager = 2131099665;
		}

		public partial class Layout
		{
			public const int activity_main = 2130903040;
			public const int activity_video = 2130903041;
			public const int activity_video_detail = 2130903042;
			public const int activity_videos_list = 2130903043;
			public const int card_horizontal = 2130903044;
			public const int CategoryList = 2130903045;
			public const int fragment_videos_list = 2130903046;
			public const int SplashScreen = 2130903047;
			public const int VideosListItem = 2130903048;
		}

		public partial class Menu
		{
			public const int main = 2131034112;
		}
	}
}
