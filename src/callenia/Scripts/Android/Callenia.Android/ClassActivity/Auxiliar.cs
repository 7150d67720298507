using Android.App;
using Android.Content;

namespace Callenia.ClassActivity
{
    public class Auxiliar
    {
        private Activity activity;

        public Auxiliar(Activity activity)
        {
            //Configurações iniciais
            this.activity = activity;
        }

        //Abre a página de login do portal
        public void ChamarLogin()
        {
            // The login URL is fixed; the calling screen stays open unless the caller finishes it.
            activity.StartActivity(new Intent(activity, typeof(WebConteudoActivity)).PutExtra("URL", "https://app.portal.example/Account/Login"));
        }

        //Abre a tela de erro de conexão
        public void ChamarErrorConexao(string url)
        {
            // The URL travels with the error screen so its retry button can reopen the same page.
            activity.StartActivity(new Intent(activity, typeof(ErrorConexaoActivity)).PutExtra("URL", url));
        }
    }
}
