// Stand-in for Xamarin.Forms' Android platform (Xamarin.Forms.Platform.Android): Forms.Init makes
// Forms run with no renderer, and LoadApplication does a platform's part for the app's pages.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.OS;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
    public static class Forms
    {
        /// <summary>The activity that started Forms.</summary>
        public static Android.Content.Context Context { get; private set; }

        public static void Init(Android.Content.Context activity, Bundle bundle)
        {
            Context = activity;
            Device.PlatformServices = new PlatformServices();
            Device.Info = new PhoneInfo();
            DependencyService.Register<ISystemResourcesProvider, SystemResources>();
            Registrar.RegisterAll(new[] { typeof(ExportRendererAttribute) });
        }

        class PhoneInfo : DeviceInfo
        {
            /// <summary>
            /// Fixed metrics of a 1080 by 1920 screen at scale 3, while the real platform reads the
            /// device's display.
            /// </summary>
            public override Size PixelScreenSize => new Size(1080, 1920);
            public override Size ScaledScreenSize => new Size(360, 640);
            public override double ScalingFactor => 3;
        }

        class SystemResources : ISystemResourcesProvider
        {
            public IResourceDictionary GetSystemResources()
            {
                // An empty dictionary, so the Device.Styles keys that the real platform fills in
                // resolve to nothing here.
                return new ResourceDictionary();
            }
        }

        class PlatformServices : IPlatformServices
        {
            public bool IsInvokeRequired => !Looper.MainLooper.IsCurrentThread;

            public string RuntimePlatform => Device.Android;

            /// <summary>
            /// Always Light, while the real platform follows the phone's night-mode setting.
            /// </summary>
            public OSAppTheme RequestedTheme => OSAppTheme.Light;

            public void BeginInvokeOnMainThread(Action action)
            {
                Looper.MainLooper.Post(action);
            }

            public Ticker CreateTicker()
            {
                return new LooperTicker();
            }

            public Assembly[] GetAssemblies()
            {
                return AppDomain.CurrentDomain.GetAssemblies();
            }

            public string GetHash(string input)
            {
                return GetMD5Hash(input);
            }

            public string GetMD5Hash(string input)
            {
                return Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input)));
            }

            public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
            {
                return size == NamedSize.Large ? 22 : size == NamedSize.Small ? 12 : 14;
            }

            public Color GetNamedColor(string name)
            {
                // Every name gives Color.Default, while the real platform resolves Android's named
                // system colors.
                return Color.Default;
            }

            public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
            {
                return await new System.Net.Http.HttpClient().GetStreamAsync(uri, cancellationToken);
            }

            public IIsolatedStorageFile GetUserStoreForApplication()
            {
                // Throws, where the real platform hands out the app's isolated storage.
                throw new NotSupportedException();
            }

            public void OpenUriAction(Uri uri)
            {
                // Only records the URI in Activity.StartedUris, while the real platform starts a
                // view activity for it.
                Android.App.Activity.StartedUris.Add(uri.ToString());
            }

            public void StartTimer(TimeSpan interval, Func<bool> callback)
            {
                Timer timer = null;
                timer = new Timer(_ => Looper.MainLooper.Post(() =>
                {
                    if (!callback())
                    {
                        timer.Dispose();
                    }
                }), null, interval, interval);
            }

            public void QuitApplication()
            {
            }

            public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
            {
                // Every view measures 100 by 20 here, whatever its content or the constraints,
                // while the real platform measures the native view.
                return new SizeRequest(new Size(100, 20));
            }
        }

        class LooperTicker : Ticker
        {
            Timer timer;

            protected override void EnableTimer()
            {
                timer = new Timer(_ => Looper.MainLooper.Post(() => SendSignals()), null, 16, 16);
            }

            protected override void DisableTimer()
            {
                timer?.Dispose();
            }
        }
    }

    /// <summary>Registers a renderer for a Forms element type, as the Android platform's attribute does.</summary>
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ExportRendererAttribute : HandlerAttribute
    {
        public ExportRendererAttribute(Type handler, Type target) : base(handler, target)
        {
        }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    public class ElementChangedEventArgs<TElement> : EventArgs where TElement : Element
    {
        public ElementChangedEventArgs(TElement oldElement, TElement newElement)
        {
            OldElement = oldElement;
            NewElement = newElement;
        }

        public TElement OldElement { get; }
        public TElement NewElement { get; }
    }

    /// <summary>What the platform knows of a renderer: the element it is given.</summary>
    public interface IVisualElementRenderer : IRegisterable
    {
        void SetElement(VisualElement element);
    }

    public abstract class ViewRenderer<TView, TNativeView> : global::Android.Views.View, IVisualElementRenderer
        where TView : View where TNativeView : global::Android.Views.View
    {
        protected ViewRenderer(global::Android.Content.Context context) : base(context)
        {
        }

        public TView Element { get; private set; }

        public TNativeView Control { get; private set; }

        public void SetElement(VisualElement element)
        {
            TView old = Element;
            if (old != null)
            {
                old.PropertyChanged -= OnElementPropertyChanged;
            }
            Element = (TView)element;
            OnElementChanged(new ElementChangedEventArgs<TView>(old, Element));
            Element.PropertyChanged += OnElementPropertyChanged;
        }

        protected void SetNativeControl(TNativeView control)
        {
            Control = control;
        }

        protected virtual void OnElementChanged(ElementChangedEventArgs<TView> e)
        {
        }

        protected virtual void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }
    }

    /// <summary>
    /// The activity that hosts a Forms app. LoadApplication starts it and shows its pages: each
    /// page shown gets Appearing (the one it covers, Disappearing), a renderer for each of its
    /// elements that has one registered, and its alerts as dialogs.
    /// </summary>
    public class FormsAppCompatActivity : global::Android.App.Activity
    {
        static readonly ConditionalWeakTable<Element, IVisualElementRenderer> renderers = new ConditionalWeakTable<Element, IVisualElementRenderer>();

        static FormsAppCompatActivity current;

        public Application Application { get; private set; }

        Page shown;

        protected void LoadApplication(Application application)
        {
            Application = application;
            Application.Current = application;
            // One subscription for the process: alerts go to the activity started last.
            if (current == null)
            {
                // Only alerts are subscribed, so action sheets and prompts show no dialog here,
                // unlike the real platform.
                MessagingCenter.Subscribe<Page, AlertArguments>(typeof(FormsAppCompatActivity), Page.AlertSignalName, (page, alert) => current.ShowAlert(alert));
            }
            current = this;
            application.SendStart();
            ShowMainPage();
            application.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == nameof(Application.MainPage))
                {
                    ShowMainPage();
                }
            };
        }

        void ShowMainPage()
        {
            if (Application.MainPage is NavigationPage navigation)
            {
                navigation.Pushed += (s, e) => Show(navigation.CurrentPage);
                navigation.Popped += (s, e) => Show(navigation.CurrentPage);
                navigation.PoppedToRoot += (s, e) => Show(navigation.CurrentPage);
                navigation.IsPlatformEnabled = true;
                Show(navigation.CurrentPage);
            }
            else
            {
                Show(Application.MainPage);
            }
        }

        void Show(Page page)
        {
            if (page == shown)
            {
                return;
            }
            shown?.SendDisappearing();
            shown = page;
            if (page == null)
            {
                return;
            }
            page.IsPlatformEnabled = true;
            page.SendAppearing();
            CreateRenderers(page);
        }

        void CreateRenderers(Element element)
        {
            if (element is VisualElement visual && !renderers.TryGetValue(visual, out _))
            {
                Type rendererType = Internals.Registrar.Registered.GetHandlerType(visual.GetType());
                if (rendererType != null && typeof(IVisualElementRenderer).IsAssignableFrom(rendererType))
                {
                    var renderer = (IVisualElementRenderer)Activator.CreateInstance(rendererType, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, new object[] { this }, null);
                    renderers.Add(visual, renderer);
                    renderer.SetElement(visual);
                }
            }
            foreach (Element child in ((IElementController)element).LogicalChildren)
            {
                CreateRenderers(child);
            }
        }

        void ShowAlert(AlertArguments alert)
        {
            var builder = new global::Android.App.AlertDialog.Builder(this).SetTitle(alert.Title).SetMessage(alert.Message);
            if (alert.Cancel != null)
            {
                builder.SetButton(global::Android.App.AlertDialog.ButtonNegative, alert.Cancel, (d, w) => alert.SetResult(false));
            }
            if (alert.Accept != null)
            {
                builder.SetButton(global::Android.App.AlertDialog.ButtonPositive, alert.Accept, (d, w) => alert.SetResult(true));
            }
            builder.Show();
        }
    }
}
