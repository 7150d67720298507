using Android.App;
using Android.Content;
using Android.Net;

namespace ClassLibraryAndroid.ClassActivity
{
    public class AuxiliarLib
    {
        private Activity activity;

        public AuxiliarLib(Activity activity)
        {
            //Configurações iniciais
            this.activity = activity;
        }

        //Verifica se há rede ativa e conectada
        public bool ValidarConexao()
        {
            // ActiveNetworkInfo is null when no network is active, so it is checked before
            // IsConnected.
            NetworkInfo rede = ((ConnectivityManager)activity.GetSystemService(Context.ConnectivityService)).ActiveNetworkInfo;
            return rede != null && rede.IsConnected;
        }

        //Abre o discador com o número do link
        public void ChamarTelefone(string url)
        {
            // The link is passed whole, so it must already carry its scheme, as in
            // "tel:+5511999998888".
            activity.StartActivity(new Intent(Intent.ActionDial, Uri.Parse(url)));
        }

        //Abre o PDF no aparelho
        public void ChamarPDF(string url)
        {
            // No MIME type is set; the system picks the viewer from the URI alone.
            activity.StartActivity(new Intent(Intent.ActionView, Uri.Parse(url)));
        }

        //Copia o código de barras do boleto
        public void CopiarBoletoUrl(string url)
        {
            ((ClipboardManager)activity.GetSystemService(Context.ClipboardService)).PrimaryClip = ClipData.NewPlainText("Código de barras", Uri.Parse(url).GetQueryParameter("copy"));
        }

        //Abre a página do app iCondomínio na loja
        public void ChamarIcondominio()
        {
            activity.StartActivity(new Intent(Intent.ActionView, Uri.Parse("market://details?id=br.com.icondominio")));
        }

        //Abre o mapa na latitude e longitude do link
        public void ChamarMaps(string url)
        {
            Uri uri = Uri.Parse(url);
            // A missing parameter concatenates as empty, e.g. only longitude=-46.63 gives
            // ",-46.63". With latitude=-23.55 and longitude=-46.63 this is "-23.55,-46.63".
            string posicao = uri.GetQueryParameter("latitude") + "," + uri.GetQueryParameter("longitude");
            // Gives "geo:-23.55,-46.63?q=-23.55,-46.63"; q drops a pin at the same point.
            activity.StartActivity(new Intent(Intent.ActionView, Uri.Parse("geo:" + posicao + "?q=" + posicao)));
        }
    }
}
