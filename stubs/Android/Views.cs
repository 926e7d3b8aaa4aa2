// Stand-in for Mono.Android's views and graphics and for the Android support libraries (v4, v7, design):
// only the types and members that the app calls. Layouts and menus are read by the device engine.
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Support.V4.App;
using Android.Support.V4.View;

namespace Android.Views
{
    public class View : Java.Lang.Object
    {
        public View(Context context) { Context = context; }
        public Context Context { get; }
        public int Id { get; set; }
        public event EventHandler Click;
        /// <summary>
        /// This always answers true, while Android's PerformClick answers true only when a click
        /// listener ran.
        /// </summary>
        public bool PerformClick() { Click?.Invoke(this, EventArgs.Empty); return true; }
        public virtual T FindViewById<T>(int id) where T : View => Id == id ? this as T : null;
    }

    public class ViewGroup : View
    {
        public ViewGroup(Context context) : base(context) { }
        public List<View> Children { get; } = new List<View>();
        public void AddView(View child) => Children.Add(child);
        public override T FindViewById<T>(int id) => base.FindViewById<T>(id) ?? Children.Select(c => c.FindViewById<T>(id)).FirstOrDefault(v => v != null);
    }

    public class LayoutInflater
    {
        readonly Context context;
        public LayoutInflater(Context context) { this.context = context; }

        /// <summary>
        /// Root and attachToRoot are ignored. Only each element's id and, on a TextView, its text
        /// attribute are read, and each element becomes the view class of the same simple name.
        /// </summary>
        public View Inflate(int resource, ViewGroup root, bool attachToRoot = false) => Create(Device.Xml("layout", resource));

        /// <summary>The stand-in view whose class has the element's last name segment.</summary>
        View Create(XElement element)
        {
            var name = element.Name.LocalName.Split('.').Last();
            var type = typeof(View).Assembly.GetTypes().First(t => t.Name == name && typeof(View).IsAssignableFrom(t));
            var view = (View)Activator.CreateInstance(type, context);
            view.Id = Device.IdOf(element);
            if (view is Android.Widget.TextView text) text.Text = Device.Attr(element, "text");
            foreach (var child in element.Elements()) ((ViewGroup)view).AddView(Create(child));
            return view;
        }
    }

    public interface IMenuItem
    {
        int ItemId { get; }
    }

    public interface IMenu
    {
        IMenuItem FindItem(int id);
    }

    public class MenuItem : IMenuItem
    {
        public MenuItem(int itemId) { ItemId = itemId; }
        public int ItemId { get; }
    }

    class Menu : IMenu
    {
        public readonly List<IMenuItem> Items = new List<IMenuItem>();
        public IMenuItem FindItem(int id) => Items.FirstOrDefault(i => i.ItemId == id);
    }

    public class MenuInflater
    {
        public void Inflate(int menuRes, IMenu menu) =>
            ((Menu)menu).Items.AddRange(Device.Xml("menu", menuRes).Elements().Select(e => new MenuItem(Device.IdOf(e))));
    }
}

namespace Android.Graphics
{
    public class Bitmap : Java.Lang.Object
    {
        public int Width { get; init; }
        public int Height { get; init; }
    }

    public static class BitmapFactory
    {
        static readonly byte[] signature = { 137, 80, 78, 71, 13, 10, 26, 10 };

        /// <summary>The width and height of a PNG's header; null for bytes that are no PNG.</summary>
        public static Bitmap DecodeByteArray(byte[] data, int offset, int length)
        {
            var png = data.AsSpan(offset, length);
            // Only a PNG header is read here: no pixels and no other image format, both of which
            // Android's decoder reads.
            if (length < 24 || !png.StartsWith(signature)) return null;
            return new Bitmap { Width = BinaryPrimitives.ReadInt32BigEndian(png.Slice(16)), Height = BinaryPrimitives.ReadInt32BigEndian(png.Slice(20)) };
        }
    }
}

namespace Android.Graphics.Drawables
{
    public class Drawable : Java.Lang.Object { }

    public class BitmapDrawable : Drawable
    {
        public BitmapDrawable(Resources resources, Bitmap bitmap) { Bitmap = bitmap; }
        public Bitmap Bitmap { get; }
    }
}

namespace Android.Widget
{
    using Android.Views;

    public class TextView : View
    {
        public TextView(Context context) : base(context) { }
        public string Text { get; set; }
    }

    public class Button : TextView
    {
        public Button(Context context) : base(context) { }
    }

    public class ImageView : View
    {
        public ImageView(Context context) : base(context) { }
        public Drawable Drawable { get; private set; }
        public void SetImageDrawable(Drawable drawable) => Drawable = drawable;
        public void SetImageBitmap(Bitmap bitmap) => Drawable = new BitmapDrawable(null, bitmap);
    }

    public class LinearLayout : ViewGroup
    {
        public LinearLayout(Context context) : base(context) { }
    }

    public abstract class BaseAdapter : Java.Lang.Object
    {
        public abstract int Count { get; }
        public abstract long GetItemId(int position);
        public abstract View GetView(int position, View convertView, ViewGroup parent);
    }

    public abstract class BaseAdapter<T> : BaseAdapter
    {
        public abstract T this[int position] { get; }
    }

    public class AdapterView : View
    {
        public AdapterView(Context context) : base(context) { }
        public event EventHandler<ItemClickEventArgs> ItemClick;
        public bool PerformItemClick(View view, int position, long id)
        {
            ItemClick?.Invoke(this, new ItemClickEventArgs(this, view, position, id));
            return true;
        }

        public class ItemClickEventArgs : EventArgs
        {
            public ItemClickEventArgs(AdapterView parent, View view, int position, long id) { Parent = parent; View = view; Position = position; Id = id; }
            public AdapterView Parent { get; }
            public View View { get; }
            public int Position { get; }
            public long Id { get; }
        }
    }

    public class ListView : AdapterView
    {
        BaseAdapter adapter;
        public ListView(Context context) : base(context) { }
        /// <summary>The rows that the adapter's GetView drew when it was set.</summary>
        public List<View> Rows { get; private set; } = new List<View>();
        public BaseAdapter Adapter
        {
            get => adapter;
            set
            {
                adapter = value;
                // Every row is drawn once, when the adapter is set, with no convert view or
                // parent. Android draws only the visible rows, reusing views, and it accepts a
                // null adapter, which throws here.
                Rows = Enumerable.Range(0, value.Count).Select(i => value.GetView(i, null, null)).ToList();
            }
        }
    }
}

namespace Android.Support.V7.Widget
{
    public class Toolbar : Android.Views.View
    {
        public Toolbar(Context context) : base(context) { }
    }
}

namespace Android.Support.V7.App
{
    public class ActionBar
    {
        public bool HomeAsUp { get; private set; }
        public void SetDisplayHomeAsUpEnabled(bool showHomeAsUp) => HomeAsUp = showHomeAsUp;
        public void SetDisplayShowHomeEnabled(bool showHome) { }
    }

    public class AppCompatActivity : Activity
    {
        public ActionBar SupportActionBar { get; private set; }
        public FragmentManager SupportFragmentManager { get; } = new FragmentManager();
        /// <summary>
        /// The toolbar is ignored, and each call makes a new ActionBar.
        /// </summary>
        public void SetSupportActionBar(Android.Support.V7.Widget.Toolbar toolbar) => SupportActionBar = new ActionBar();
    }
}

namespace Android.Support.V4.App
{
    using Android.Views;

    public class Fragment : Java.Lang.Object
    {
        public Activity Activity { get; internal set; }
        public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => null;
        public void StartActivity(Intent intent) => Device.Start(intent);
    }

    public class FragmentManager { }

    public abstract class FragmentPagerAdapter : Java.Lang.Object
    {
        protected FragmentPagerAdapter(FragmentManager fm) { }
        public abstract int Count { get; }
        public abstract Fragment GetItem(int position);
        public virtual Java.Lang.ICharSequence GetPageTitleFormatted(int position) => null;
    }
}

namespace Android.Support.V4.View
{
    using Android.Views;

    public class ViewPager : View
    {
        readonly Dictionary<int, View> pages = new Dictionary<int, View>();
        FragmentPagerAdapter adapter;
        int current;
        public ViewPager(Context context) : base(context) { }

        public FragmentPagerAdapter Adapter { get => adapter; set { adapter = value; CurrentItem = 0; } }

        /// <summary>The shown page; its fragment's view is made the first time it is shown.</summary>
        public int CurrentItem
        {
            get => current;
            set
            {
                current = value;
                if (pages.ContainsKey(value)) return;
                // Only the asked page's view is made, while Android's ViewPager also makes
                // neighbouring pages ahead of time.
                var fragment = adapter.GetItem(value);
                fragment.Activity = (Activity)Context;
                pages[value] = fragment.OnCreateView(fragment.Activity.LayoutInflater, null, null);
            }
        }

        public View Page => pages[current];
    }
}

namespace Android.Support.Design.Widget
{
    public class TabLayout : Android.Views.View
    {
        public TabLayout(Context context) : base(context) { }
        public ViewPager Pager { get; private set; }
        /// <summary>
        /// This only keeps the pager: no tabs are made from the adapter's page titles, as Android's
        /// TabLayout would make them.
        /// </summary>
        public void SetupWithViewPager(ViewPager viewPager) => Pager = viewPager;
    }
}
