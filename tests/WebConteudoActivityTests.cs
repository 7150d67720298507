/*
 * xUnit tests that open WebConteudoActivity on the in-memory device and play user actions on it:
 * link taps, the Back key, dialog OK and permission grants. They then assert on the screens,
 * intents, clipboard and permission request the device recorded.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using Callenia;
using Callenia.ClassActivity;
using Xunit;

//Cada teste abre a WebConteudoActivity como o Android faz, num aparelho novo
public class WebConteudoActivityTests
{
    const string Portal = "http://app.portal.example/", Boletos = Portal + "Boletos", Extrato = Portal + "Extrato", Pdf = Portal + "Boleto?dl=1";
    /// <summary>
    /// xUnit builds a new instance for each test, so this initializer gives every test an empty
    /// device with SDK 34 and Online true.
    /// </summary>
    Dispositivo dispositivo = Dispositivo.Atual = new();
    /// <summary>
    /// Screen intents carry no Data, so Ultima is null when the last intent opened a screen.
    /// </summary>
    string Ultima => dispositivo.Intents[^1].Data?.ToString();

    Activity Abrir(string url = Boletos)
    {
        Context android = new();
        android.StartActivity(new Intent(android, typeof(WebConteudoActivity)).PutExtra("URL", url));
        // Telas[0] is whatever screen comes first after OnCreate ran. With a null URL, that is
        // already the error screen.
        return dispositivo.Telas[0];
    }

    /// <summary>
    /// The stub keeps one view per id, so this returns the same WebView the activity configured.
    /// </summary>
    static WebView Web(Activity tela) => tela.FindViewById<WebView>(Resource.Id.webConteudo);

    //O usuário toca um link na tela do topo
    void Link(string url) => Web(dispositivo.Telas[^1]).SeguirLink(url);

    [Fact]
    public void PaginaAbreComJavaScriptESemProgresso()
    {
        Activity tela = Abrir();
        Assert.True(Web(tela).Settings.JavaScriptEnabled);
        Assert.Equal(Boletos, Web(tela).Url);
        Assert.Equal(ViewStates.Gone, tela.FindViewById<ProgressBar>(Resource.Id.progressBar).Visibility);
    }

    [Fact]
    public void RaizDoPortalFechaEAbreOLoginUmaVez()
    {
        Activity tela = Abrir();
        Link("http://m.portal-mobile.example/");
        Assert.True(tela.IsFinishing);
        Assert.Equal("https://app.portal.example/Account/Login", Web(Assert.Single(dispositivo.Telas)).Url);
    }

    [Fact]
    public void TelefoneAbreODiscador()
    {
        Abrir();
        Link("tel:+5511999998888");
        Assert.Equal(Intent.ActionDial, dispositivo.Intents[^1].Action);
        Assert.Equal("tel:+5511999998888", Ultima);
    }

    [Fact]
    public void SemConexaoAbreOErroETentarNovamenteReabre()
    {
        Abrir();
        dispositivo.Online = false;
        Link(Extrato);
        // Offline makes ActiveNetworkInfo null. The test expects the content screen closed and the
        // error screen as the only one left.
        var erro = Assert.IsType<ErrorConexaoActivity>(Assert.Single(dispositivo.Telas));
        dispositivo.Online = true;
        erro.FindViewById<Button>(Resource.Id.btnTentarNovamente).PerformClick();
        Assert.Equal(Extrato, Web(Assert.Single(dispositivo.Telas)).Url);
    }

    [Fact]
    public void SemUrlAbreOErro()
    {
        Abrir(null);
        Assert.IsType<ErrorConexaoActivity>(Assert.Single(dispositivo.Telas));
    }

    [Fact]
    public void HomeIndexFechaATela()
    {
        Activity tela = Abrir();
        Link(Portal + "Home/Index");
        Assert.True(tela.IsFinishing);
    }

    [Fact]
    public void PdfNoAndroid13PedePermissaoPeloDialogo()
    {
        Abrir();
        Link(Pdf);
        // At the default SDK 34, nothing is requested until the dialog's OK is pressed.
        Assert.Null(dispositivo.Pedido.Permissoes);
        dispositivo.Dialogo.Ok(null, null);
        Assert.Contains("android.permission.READ_MEDIA_IMAGES", dispositivo.Pedido.Permissoes);
        dispositivo.Permitir();
        Link(Pdf);
        // The count of three covers the opening screen intent plus two PDF intents, and the last
        // one must carry the PDF URL.
        Assert.Equal(3, dispositivo.Intents.Count);
        Assert.Equal(Pdf, Ultima);
    }

    [Fact]
    public void PdfAbaixoDoAndroid13PedeOArmazenamentoDeUmaVez()
    {
        dispositivo.Sdk = BuildVersionCodes.SV2;
        Abrir();
        Link(Pdf);
        Assert.Contains("android.permission.WRITE_EXTERNAL_STORAGE", dispositivo.Pedido.Permissoes);
        Assert.Single(dispositivo.Intents);
        dispositivo.Permitir();
        Assert.Equal(Pdf, Ultima);
    }

    [Fact]
    public void CopyCopiaOCodigoDeBarras()
    {
        Abrir();
        // HttpUtility decodes the %20 in the copy parameter to a space.
        Link(Portal + "Boleto?copy=23790.12345%2060000");
        Assert.Equal("23790.12345 60000", dispositivo.AreaDeTransferencia.Text);
    }

    [Fact]
    public void ChamarAppFechaEAbreOIcondominio()
    {
        Activity tela = Abrir();
        Link(Portal + "Boletos?chamarapp=1");
        Assert.True(tela.IsFinishing);
        Assert.Equal("market://details?id=br.com.icondominio", Ultima);
    }

    [Fact]
    public void LatitudeAbreOMapa()
    {
        Abrir();
        Link(Portal + "Mapa?latitude=-23.55&longitude=-46.63");
        // Latitude -23.55 and longitude -46.63 are joined as "-23.55,-46.63", which is used both
        // as the geo position and as q.
        Assert.Equal("geo:-23.55,-46.63?q=-23.55,-46.63", Ultima);
    }

    [Fact]
    public void VoltarVaiAPaginaAnteriorEDepoisFecha()
    {
        Activity tela = Abrir();
        Link(Extrato);
        // History holds Boletos and Extrato, so the first Back is expected to return a page. The
        // second, with one entry left, is expected to close the screen.
        tela.OnKeyDown(Keycode.Back, null);
        Assert.Equal(Boletos, Web(tela).Url);
        Assert.False(tela.IsFinishing);
        tela.OnKeyDown(Keycode.Back, null);
        Assert.True(tela.IsFinishing);
    }
}
