/*
 * Shows the connection-error layout in portrait. When its retry button is clicked, it starts a new
 * WebConteudoActivity with the same URL extra this screen received, then finishes itself.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Widget;

namespace Callenia.ClassActivity
{
    [Activity(ScreenOrientation = ScreenOrientation.Portrait, Theme = "@style/Theme.NoTitle")]
    public class ErrorConexaoActivity : Activity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            //Configurações iniciais
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.error_conexao);

            //Tentar novamente abre a mesma URL, que verifica a conexão
            FindViewById<Button>(Resource.Id.btnTentarNovamente).Click += (sender, e) =>
            {
                StartActivity(new Intent(this, typeof(WebConteudoActivity)).PutExtra("URL", Intent.GetStringExtra("URL")));
                // Finishing after the new start leaves only the new content screen open, so Back
                // does not return to the error screen.
                Finish();
            };
        }
    }
}
