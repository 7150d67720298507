//Substituto do Android (Mono.Android e Support.Compat): só o que o projeto chama, com o aparelho em memória
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Views;

namespace Android.App
{
    //O aparelho, visto pelo exemplo e pelos testes
    public class Dispositivo
    {
        public static Dispositivo Atual = new();
        public List<Intent> Intents = new();
        public List<Activity> Telas = new();
        public HashSet<string> Permissoes = new();
        public bool Online = true;
        public BuildVersionCodes Sdk = BuildVersionCodes.UpsideDownCake;
        public AlertDialog Dialogo;
        public ClipData AreaDeTransferencia;
        public (Activity Tela, string[] Permissoes, int Codigo) Pedido;

        //O usuário concede o que o app pediu
        public void Permitir()
        {
            Permissoes.UnionWith(Pedido.Permissoes);
            Pedido.Tela.OnRequestPermissionsResult(Pedido.Codigo, Pedido.Permissoes, Array.ConvertAll(Pedido.Permissoes, p => Permission.Granted));
        }
    }

    public class ActivityAttribute : Attribute { public ScreenOrientation ScreenOrientation; public string Theme; }

    public class Activity : Context
    {
        private Dictionary<int, View> views = new();
        public Intent Intent;
        public bool IsFinishing;

        protected internal virtual void OnCreate(Bundle savedInstanceState) { }
        public void SetContentView(int layoutResID) { }
        /// <summary>
        /// Any id gets a view here: an id not seen before gets a new T(), which is kept for later
        /// calls. Android instead returns null for an id that is absent from the layout.
        /// </summary>
        public T FindViewById<T>(int id) where T : View, new() => (T)(views.TryGetValue(id, out View view) ? view : views[id] = new T());
        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults) { }

        /// <summary>
        /// The screen is removed from the device at once. Android only marks it finishing and
        /// destroys it later.
        /// </summary>
        public void Finish() { IsFinishing = true; Dispositivo.Atual.Telas.Remove(this); }

        //Voltar, quando a tela não trata, fecha a tela
        public virtual bool OnKeyDown(Keycode keyCode, KeyEvent e) { if (keyCode == Keycode.Back) Finish(); return true; }
    }

    public class AlertDialog
    {
        public string Titulo;
        public EventHandler<DialogClickEventArgs> Ok;

        public class Builder
        {
            private AlertDialog dialogo = new();
            public Builder(Context context) { }
            public Builder SetTitle(string title) { dialogo.Titulo = title; return this; }
            /// <summary>
            /// The message is ignored, and SetNegativeButton below drops its handler, so only the
            /// title and the OK handler can be checked.
            /// </summary>
            public Builder SetMessage(string message) => this;
            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) { dialogo.Ok = handler; return this; }
            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) => this;
            public void Show() => Dispositivo.Atual.Dialogo = dialogo;
        }
    }
}

namespace Android.Content
{
    public class Context
    {
        public const string ConnectivityService = "connectivity", ClipboardService = "clipboard";

        //Guarda a intent e, se for de uma tela, abre a tela
        public void StartActivity(Intent intent)
        {
            Dispositivo.Atual.Intents.Add(intent);
            if (intent.Classe == null) return;
            // Android starts the activity later. Here, the screen is created and OnCreate runs
            // with a null bundle before StartActivity returns.
            Activity tela = (Activity)Activator.CreateInstance(intent.Classe);
            tela.Intent = intent;
            Dispositivo.Atual.Telas.Add(tela);
            tela.OnCreate(null);
        }

        /// <summary>
        /// Any name other than connectivity gives a ClipboardManager, where Android returns null
        /// for an unknown service.
        /// </summary>
        public object GetSystemService(string name) => name == ConnectivityService ? new Android.Net.ConnectivityManager() : new ClipboardManager();
    }

    public class Intent
    {
        public const string ActionView = "android.intent.action.VIEW", ActionDial = "android.intent.action.DIAL";
        private Dictionary<string, string> extras = new();
        public Type Classe;
        public string Action;
        public Android.Net.Uri Data;

        public Intent(Context context, Type type) { Classe = type; }
        public Intent(string action, Android.Net.Uri uri) { Action = action; Data = uri; }
        public Intent PutExtra(string name, string value) { extras[name] = value; return this; }
        public string GetStringExtra(string name) => extras.GetValueOrDefault(name);
    }

    public class DialogClickEventArgs : EventArgs { }

    public class ClipData { public string Text; public static ClipData NewPlainText(string label, string text) => new() { Text = text }; }
    public class ClipboardManager { public ClipData PrimaryClip { set => Dispositivo.Atual.AreaDeTransferencia = value; } }
}

namespace Android.Content.PM
{
    public enum ScreenOrientation { Portrait = 1 }
    public enum Permission { Granted, Denied = -1 }
}

namespace Android.Content.Res { public class Resources { public class NotFoundException : Exception { } } }

namespace Android.Graphics { public class Bitmap { } }

namespace Android.Net
{
    /// <summary>
    /// Always connected here, so only a null ActiveNetworkInfo, when Online is false, means no
    /// network.
    /// </summary>
    public class NetworkInfo { public bool IsConnected => true; }

    public class ConnectivityManager { public NetworkInfo ActiveNetworkInfo => Dispositivo.Atual.Online ? new NetworkInfo() : null; }

    public class Uri
    {
        private string texto;
        public static Uri Parse(string uriString) => new() { texto = uriString };
        public string GetQueryParameter(string key) => texto.Split('?', 2) is [_, var consulta] ? System.Web.HttpUtility.ParseQueryString(consulta)[key] : null;
        public override string ToString() => texto;
    }
}

namespace Android.OS
{
    public class Bundle { }
    public enum BuildVersionCodes { SV2 = 32, Tiramisu = 33, UpsideDownCake = 34 }
    public static class Build { public static class VERSION { public static BuildVersionCodes SdkInt => Dispositivo.Atual.Sdk; } }
}

namespace Android.Runtime { public class GeneratedEnumAttribute : Attribute { } }

namespace Android.Views
{
    public enum ViewStates { Visible, Invisible = 4, Gone = 8 }
    public enum Keycode { Back = 4 }
    public class KeyEvent { }
    public class View { public ViewStates Visibility; }
}

namespace Android.Webkit
{
    public enum ClientError { BadUrl = -12 }
    public class WebSettings { public bool JavaScriptEnabled; }

    public class WebViewClient
    {
        public virtual bool ShouldOverrideUrlLoading(WebView view, string url) => false;
        public virtual void OnPageStarted(WebView view, string url, Bitmap favicon) { }
        public virtual void OnPageFinished(WebView view, string url) { }
        public virtual void OnReceivedError(WebView view, ClientError errorCode, string description, string failingUrl) { }
    }

    //Não busca nada: chama o cliente e guarda o histórico
    public class WebView : View
    {
        private WebViewClient cliente = new();
        private List<string> historico = new();
        private int carga;
        public WebSettings Settings = new();
        public string Url => historico.Count > 0 ? historico[^1] : null;

        public void SetWebViewClient(WebViewClient client) => cliente = client;
        public void StopLoading() => carga++;
        public bool CanGoBack() => historico.Count > 1;
        public void GoBack() => historico.RemoveAt(historico.Count - 1);

        //Uma nova carga ou StopLoading interrompe a carga em andamento
        public void LoadUrl(string url)
        {
            int esta = ++carga;
            cliente.OnPageStarted(this, url, null);
            if (esta != carga) return;
            // Nothing is fetched. A well-formed absolute URL finishes at once and anything else
            // reports BadUrl, while Android loads pages asynchronously.
            if (System.Uri.IsWellFormedUriString(url, UriKind.Absolute)) { historico.Add(url); cliente.OnPageFinished(this, url); }
            else cliente.OnReceivedError(this, ClientError.BadUrl, "URL inválida", url);
        }

        //O usuário segue um link da página
        public void SeguirLink(string url)
        {
            int esta = carga;
            if (!cliente.ShouldOverrideUrlLoading(this, url) && esta == carga) LoadUrl(url);
        }
    }
}

namespace Android.Widget
{
    public class ProgressBar : View { }
    public class Button : View { public event EventHandler Click; public void PerformClick() => Click?.Invoke(this, EventArgs.Empty); }
}

namespace Android.Support.V4.Content { public static class ContextCompat { public static Permission CheckSelfPermission(Context context, string permission) => Dispositivo.Atual.Permissoes.Contains(permission) ? Permission.Granted : Permission.Denied; } }

namespace Android.Support.V4.App { public static class ActivityCompat { public static void RequestPermissions(Activity activity, string[] permissions, int requestCode) => Dispositivo.Atual.Pedido = (activity, permissions, requestCode); } }
