/*
 * Hosts a portrait web page in a WebView and decides, through a custom WebViewClient, which URLs
 * stay inside the page and which are handed to helper calls, such as the login screen, the phone
 * dialer, PDF opening, barcode copying and maps. OnCreate loads the URL passed in the "URL" intent
 * extra. MyWebConteudo then inspects each URL as it is overridden, starts or fails to load. The
 * activity and its client share the static progressBar. Download links that lack storage or media
 * permissions ask for them with request code 1, and OnRequestPermissionsResult resumes the PDF
 * call once the first permission is granted.
 */
using Android.App;
using Android.Content.PM;
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using ClassLibraryAndroid.ClassActivity;
using System;

namespace Callenia.ClassActivity
{
    [Activity(ScreenOrientation = ScreenOrientation.Portrait, Theme = "@style/Theme.NoTitle")]
    public class WebConteudoActivity : Activity
    {
        private WebView webConteudo;
        /// <summary>
        /// Static, so the nested client can reach it without an activity reference; it is shared
        /// across all instances of this activity, and the most recent OnCreate's view wins.
        /// </summary>
        private static ProgressBar progressBar;

        /// <summary>
        /// Receives WebView navigation callbacks and turns recognised URL patterns into native
        /// actions, often finishing the hosting activity afterwards.
        /// </summary>
        public class MyWebConteudo : WebViewClient
        {
            /// <summary>
            /// Used both as the context for the helper objects and as the activity that is finished
            /// when navigation ends here.
            /// </summary>
            public Activity contextWebConteudoActivity;
            private bool mostrarProgresso;
            private string urlInicial;
            /// <summary>
            /// Starts at 0 and becomes 1 after the first OnPageStarted, so urlInicial keeps only
            /// the first URL this client sees.
            /// </summary>
            private int primeiraVez;
            private Auxiliar aux;
            private AuxiliarLib auxLib;

            /// <summary>
            /// Only stores the activity; aux and auxLib are built lazily in the callbacks that need
            /// them.
            /// </summary>
            public MyWebConteudo(Activity contextWebConteudoActivity)
            {
                //Configurações iniciais
                this.contextWebConteudoActivity = contextWebConteudoActivity;
            }

            #region Verificar URL
            //Este método é chamado antes do carregamento url da webview
            public override bool ShouldOverrideUrlLoading(WebView view, string url) 
            {
                // Every callback checks for null because any of them may be the first to run.
                if (aux == null)
                {
                    aux = new Auxiliar(contextWebConteudoActivity);
                }

                if (auxLib == null)
                {
                    auxLib = new AuxiliarLib(contextWebConteudoActivity);
                }

                // These are exact string matches, so a trailing path or query string on either
                // address will not trigger the login redirect.
                if ((url.Equals("http://app.portal.example/")) || (url.Equals("http://m.portal-mobile.example/")))
                {
                    //Estes links indicam credencial inválida
                    view.StopLoading();
                    aux.ChamarLogin();
                    contextWebConteudoActivity.Finish();
                    return true;
                }

                //Identifica chamada para telefone
                if (url.Contains("tel:"))
                {
                    view.StopLoading();
                    auxLib.ChamarTelefone(url);
                    progressBar.Visibility = ViewStates.Gone;
                    return true;
                }

                view.LoadUrl(url);
                return false;
            }


            //Este método é chamado quando a página começa a carregar
            public override void OnPageStarted(WebView view, string url, Bitmap favicon) 
            {
                if (aux == null)
                {
                    aux = new Auxiliar(contextWebConteudoActivity);
                }

                if (auxLib == null)
                {
                    auxLib = new AuxiliarLib(contextWebConteudoActivity);
                }

                // Unlike ShouldOverrideUrlLoading, this branch does not return, so the checks
                // below still run for the same URL.
                if ((url.Equals("http://app.portal.example/")) || (url.Equals("http://m.portal-mobile.example/")))
                {
                    //Estes links indicam credencial inválida
                    view.StopLoading();
                    aux.ChamarLogin();
                    contextWebConteudoActivity.Finish();
                }

                if (primeiraVez == 0)
                {
                    urlInicial = url;
                    primeiraVez = 1;
                }

                // The connection check runs before every URL rule below, so with no connection
                // none of those rules run and base.OnPageStarted is skipped.
                if (!auxLib.ValidarConexao())
                {
                    view.StopLoading();
                    aux.ChamarErrorConexao(url);
                    contextWebConteudoActivity.Finish();
                    progressBar.Visibility = ViewStates.Gone;
                    return;
                }

                //verificar se a página é a Home/Index
                //caso seja o login da webview é encerrado
                if (url.Contains("/Home/Index"))
                {
                    progressBar.Visibility = ViewStates.Gone;
                    contextWebConteudoActivity.Finish();
                    view.StopLoading();
                    return;
                }

                // PDF links are marked by dl=1. ChamarPDF runs only when every permission checked
                // for the running Android version is already granted; otherwise the method returns
                // early and skips copy=, chamarapp, latitude and base.OnPageStarted.
                if (url.Contains("dl=1"))
                {
                    // Below Android 13 (Tiramisu) the legacy external storage permissions apply;
                    // from 13 on, the per-media permissions plus CAMERA are checked instead.
                    if (Android.OS.Build.VERSION.SdkInt < BuildVersionCodes.Tiramisu)
                    {
                        Android.Content.PM.Permission read = Android.Support.V4.Content.ContextCompat.CheckSelfPermission(contextWebConteudoActivity, "android.permission.READ_EXTERNAL_STORAGE");
                        Android.Content.PM.Permission write = Android.Support.V4.Content.ContextCompat.CheckSelfPermission(contextWebConteudoActivity, "android.permission.WRITE_EXTERNAL_STORAGE");

                        if ((read == Android.Content.PM.Permission.Denied) || (write == Android.Content.PM.Permission.Denied))
                        {
                            string[] permissions = { "android.permission.READ_EXTERNAL_STORAGE", "android.permission.WRITE_EXTERNAL_STORAGE" };
                            // Request code 1 is the one OnRequestPermissionsResult watches to
                            // retry ChamarPDF.
                            Android.Support.V4.App.ActivityCompat.RequestPermissions(contextWebConteudoActivity, permissions, 1);
                        }

                        // Compares the enum's name as text, which matches the Denied checked just
                        // above, so the early return happens exactly when a request was sent.
                        if ((read.ToString() == "Denied") || (write.ToString() == "Denied"))
                        {
                            return;
                        }
                    }
                    else
                    {
                        string[] permissions = { "android.permission.READ_MEDIA_IMAGES", "android.permission.READ_MEDIA_VIDEO", "android.permission.READ_MEDIA_AUDIO", "android.permission.CAMERA"};
                        int mostrarMensagem = 0;

                        Android.Content.PM.Permission video = Android.Support.V4.Content.ContextCompat.CheckSelfPermission(contextWebConteudoActivity, "android.permission.READ_MEDIA_VIDEO");
                        Android.Content.PM.Permission audio = Android.Support.V4.Content.ContextCompat.CheckSelfPermission(contextWebConteudoActivity, "android.permission.READ_MEDIA_AUDIO");
                        Android.Content.PM.Permission camera = Android.Support.V4.Content.ContextCompat.CheckSelfPermission(contextWebConteudoActivity, "android.permission.CAMERA");

                        if ((Android.Support.V4.Content.ContextCompat.CheckSelfPermission(contextWebConteudoActivity, "android.permission.READ_MEDIA_IMAGES").ToString() == "Denied") ||
                            (video.ToString() == "Denied") ||
                            (audio.ToString() == "Denied") ||
                            (camera.ToString() == "Denied")) 
                        {
                            // Invisible rather than Gone keeps the bar's layout space while the
                            // dialog is shown.
                            progressBar.Visibility = ViewStates.Invisible;
                            // The loop returns on the first permission not granted, so at most one
                            // dialog appears, and its OK button requests all four permissions at
                            // once.
                            foreach (string permission in permissions) 
                            {
                                if (Android.Support.V4.Content.ContextCompat.CheckSelfPermission(contextWebConteudoActivity, permission) != Android.Content.PM.Permission.Granted)
                                {
                                    
                                    new AlertDialog.Builder(contextWebConteudoActivity)
                                        .SetTitle("Permissão Necessária")
                                        .SetMessage("Conceda esta permissão para continuar usando todas as funcionalidades do aplicativo. ")
                                        .SetPositiveButton("OK", (sender, e) =>
                                        {
                                            Android.Support.V4.App.ActivityCompat.RequestPermissions(contextWebConteudoActivity, permissions, 1);
                                        })
                                        .SetNegativeButton("Cancelar", (sender, e) =>
                                        {
                                        })
                                        .Show();
                                    mostrarMensagem = 1;
                                    return;
                                }
                            }

                            // Reached only if every permission turned out to be granted on this
                            // second check, so the PDF is still not opened on this pass.
                            return;
                        }
                    }

                    auxLib.ChamarPDF(url);
                }

                // A copy= URL is stopped, not shown, and its contents go to CopiarBoletoUrl.
                if (url.Contains("copy="))
                {
                    view.StopLoading();
                    //Copiar código barras boleto
                    auxLib.CopiarBoletoUrl(url);
                }

                if (url.Contains("chamarapp"))
                {
                    view.LoadUrl("http://app.portal.example/Home/Index");
                    auxLib.ChamarIcondominio();
                }

                // Any URL containing "latitude" is stopped and passed whole to ChamarMaps.
                if (url.Contains("latitude"))
                {
                    view.StopLoading();
                    auxLib.ChamarMaps(url);
                }

                base.OnPageStarted(view, url, favicon);
            }

            //Este método é chamado quando a página terminar de carregar
            public override void OnPageFinished(WebView view, string url)
            {
                // Every page that finishes hides the bar, including pages whose loading was
                // stopped above.
                progressBar.Visibility = ViewStates.Gone;
                base.OnPageFinished(view, url);
            }

            //Este método é chamado quando ocorre um erro ao carregar ou acessar url
            public override void OnReceivedError(WebView view, [GeneratedEnum] ClientError errorCode, string description, string failingUrl)
            {
                // Only aux is needed here, so auxLib is not created.
                if (aux == null)
                {
                    aux = new Auxiliar(contextWebConteudoActivity);
                }
                // Any load error ends this screen: the failing URL goes to ChamarErrorConexao and
                // the activity is finished.
                view.StopLoading();
                aux.ChamarErrorConexao(failingUrl);
                contextWebConteudoActivity.Finish();
                progressBar.Visibility = ViewStates.Gone;
            }
            #endregion
        }

        #region Métodos de Inicialização
        protected override void OnCreate(Bundle savedInstanceState)
        {
            try
            {
                //Configurações iniciais
                base.OnCreate(savedInstanceState);
                SetContentView(Resource.Layout.web_conteudo);

                webConteudo = FindViewById<WebView>(Resource.Id.webConteudo);
                webConteudo.Settings.JavaScriptEnabled = true;
                // The MyWebConteudo client set on the next line replaces this one, and it is the
                // client in effect.
                webConteudo.SetWebViewClient(new WebViewClient());
                webConteudo.SetWebViewClient(new MyWebConteudo(this));

                // Assigned before the first LoadUrl, so the client's callbacks find the bar
                // already set.
                progressBar = FindViewById<ProgressBar>(Resource.Id.progressBar);

                // A missing extra makes the WebView load the literal fallback text as a URL.
                string url = Intent.GetStringExtra("URL") ?? "Data not available";
                webConteudo.LoadUrl(url);
            }
            catch (Resources.NotFoundException e)
            {
                // Logs the missing resource, then rethrows, so activity creation still fails.
                Console.WriteLine(e);
                throw;
            }          
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Android.Content.PM.Permission[] grantResults)
        {
            Auxiliar aux = new Auxiliar(this);
            var auxLib = new AuxiliarLib(this);

            Android.Content.PM.Permission write = Android.Support.V4.Content.ContextCompat.CheckSelfPermission(this, "android.permission.WRITE_EXTERNAL_STORAGE");

            if (requestCode == 1)
            {
                // Only the first result is checked: READ_EXTERNAL_STORAGE below Android 13,
                // READ_MEDIA_IMAGES from 13 on. For example, if images are granted but camera is
                // refused, the PDF still opens.
                if (grantResults.Length > 0 && grantResults[0] == Android.Content.PM.Permission.Granted)
                {
                    // The callback does not carry the download URL, so the WebView's current Url
                    // is handed to ChamarPDF.
                    auxLib.ChamarPDF(webConteudo.Url);
                    return;
                }

                return;
            }
            else
            {
                // Request codes other than 1 get the default handling.
                base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            }
        }
        #endregion

        #region Métodos de keyBoard
        //Método para ouvir o botão da navegação do celular
        public override bool OnKeyDown(Keycode keyCode, KeyEvent e)
        {
            // Back moves through the WebView's history first; only when there is nothing to go
            // back to does the default handling run.
            if (keyCode == Keycode.Back && webConteudo.CanGoBack())
            {
                webConteudo.GoBack();
                return true;
            }
            return base.OnKeyDown(keyCode, e);
        }
        #endregion
    }
}
