//Faz o papel do Android: abre a WebConteudoActivity e executa os eventos na tela do topo
using System;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using Callenia;
using Callenia.ClassActivity;

// Dispositivo.Atual is the static device that StartActivity, Finish and the dialog builder write
// to, and the loops below read what they leave behind.
Dispositivo dispositivo = Dispositivo.Atual;
Context android = new();
// With no arguments, FirstOrDefault gives null, so the URL extra is null.
android.StartActivity(new Intent(android, typeof(WebConteudoActivity)).PutExtra("URL", args.FirstOrDefault()));

foreach (string evento in args.Skip(1))
{
    // The top screen is read again for each event, because events open and close screens. It is
    // null once all screens are closed, and the ?. calls then skip the event.
    Activity tela = dispositivo.Telas.LastOrDefault();
    // Any word not matched by this chain is treated as a link URL tapped in the top screen's
    // WebView.
    if (evento == "voltar") tela?.OnKeyDown(Keycode.Back, null);
    else if (evento == "ok") dispositivo.Dialogo?.Ok(null, null);
    else if (evento == "permitir") { if (dispositivo.Pedido.Tela != null) dispositivo.Permitir(); }
    else if (evento == "offline" || evento == "online") dispositivo.Online = evento == "online";
    else if (evento == "tentar") tela?.FindViewById<Button>(Resource.Id.btnTentarNovamente).PerformClick();
    else tela?.FindViewById<WebView>(Resource.Id.webConteudo).SeguirLink(evento);
}

// Screen intents print their class name. Other intents print their action and Data.
foreach (Intent intent in dispositivo.Intents)
    Console.WriteLine($"intent: {intent.Classe?.Name ?? intent.Action} {intent.GetStringExtra("URL") ?? intent.Data?.ToString()}");
foreach (Activity tela in dispositivo.Telas)
    Console.WriteLine($"tela aberta: {tela.GetType().Name} {tela.FindViewById<WebView>(Resource.Id.webConteudo).Url}");
Console.WriteLine($"diálogo: {dispositivo.Dialogo?.Titulo}\nárea de transferência: {dispositivo.AreaDeTransferencia?.Text}");
