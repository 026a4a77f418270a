/*
 * Checks whether a newer program version has been published, at most once per waiting period.
 * HasNovidades downloads a version text and compares it with the version held in sistema. If they
 * differ, it stores the new version and loads the news page into webNovidades. The next check is
 * set four days ahead only after a successful download, so a failed attempt is tried again on the
 * next call.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Core.HELPERS;
using Main.CONTROLLERS;
using Core.INTERFACES;
using Core.UTIL;
using Core.AppConfig;
using System.Net;

namespace Main.VIEWS
{
    /// <summary>
    /// Interaction logic for NovidadesView.xaml
    /// </summary>
    public partial class NovidadesView : Window
    {
        private LoginController controller = new LoginController();
        private ViewHelper viewHelper = new ViewHelper();
        private VersaoSoftware versao = new VersaoSoftware();
        public VersaoSoftware sistema = new VersaoSoftware();

        public NovidadesView()
        {
            InitializeComponent();
            
        }

        public bool HasNovidades()
        {
            bool has = false;
            try
            {
                // Until proximaVerificacao has passed, no request is made and the method returns
                // false.
                if (DateTime.Now > sistema.proximaVerificacao)
                {
                    using WebClient client = new WebClient();
                    client.Headers.Add("user-agent", "Mozilla/4.0 (compatible; MSIE 6.0; Windows NT 5.2; .NET CLR 1.0.3705;)");
                    using System.IO.Stream stream = client.OpenRead("http://atualizador.updates.example/estetisys/versao.html");
                    using System.IO.StreamReader reader = new System.IO.StreamReader(stream);
                    String content = reader.ReadToEnd();
                    lblVersao.Content = versao.versao;
                    // The comparison result is stored in has and becomes the return value. An
                    // empty response still counts as different, but it does not replace the stored
                    // version.
                    if (has = content != sistema.versao)
                    {
                        if(!String.IsNullOrEmpty(content))
                            sistema.versao = content;
                        webNovidades.Navigate("http://atualizador.updates.example/estetisys/novidades.html");
                    }
                    stream.Close();
                    reader.Close();
                    sistema.proximaVerificacao = DateTime.Now.AddDays(4);
                }
            }
            catch (Exception)
            {
                // Any network or read error is reported as no news.
                has = false;
            }
            return has;
        }

        
    }
}
