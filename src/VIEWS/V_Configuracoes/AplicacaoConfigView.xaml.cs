/*
 * Settings screen for five configuration sections: log, general, MySQL, directories and security.
 * When the screen opens and after each save, every section reloads from storage and fills its
 * controls. Saving asks for confirmation, copies the controls into each section and saves them one
 * at a time. An exception shows one generic error, and sections already saved stay saved. Separate
 * buttons pick folders and test the database connection.
 */
using System;
using Core.AppConfig;
using Core.ENUM;
using System.Windows;
using System.Windows.Controls;
using Core.MVC;
using Core.HELPERS;

namespace Main.VIEWS.V_Configuracoes
{
    /// <summary>
    /// Lógica interna para AplicacaoConfigView.xaml
    /// </summary>
    public partial class AplicacaoConfigView : VIEW
    {
        Log log = new Log();
        Geral geral = new Geral();
        Mysql mysql = new Mysql();
        Diretorios diretorio = new Diretorios();
        Seguranca seguranca = new Seguranca();

        public AplicacaoConfigView()
        {
            InitializeComponent();
            VIEW_SetMenuBar(MenuBar, "S,C");
            AtualizaCampos();
        }
        /// <summary>
        /// Each step reloads its section first, so the controls show stored values and any unsaved
        /// edits are dropped.
        /// </summary>
        private void AtualizaCampos() {
            AtualizaGeral();
            AtualizaLog();
            AtualizaSeguranca();
            AtualizaMysql();
            AtualizaDiretorios();
        }
        private void AtualizaGeral()
        {
            geral.Reload();
            cbxDataBase.ItemsSource = geral.Database;
            cbxDataBase.SelectedItem = geral.SelectedDatabase;
        }
        private void AtualizaLog()
        {
            log.Reload();
            chkAtivoLog.IsChecked = log.Ativo;
            txtDiretorioLog.Text = log.Diretorio;
        }
        private void AtualizaMysql()
        {
            mysql.Reload();
            txtDataBase.Text = mysql.database;
            txtUsuario.Text = mysql.uid;
            pswSenha.Password = mysql.password;
            txtServer.Text = mysql.server;
            chkAplicacaoCliente.IsChecked = mysql.isCliente;
        }
        private void AtualizaSeguranca()
        {
            seguranca.Reload();
            chkAtivoUsuarioLogin.IsChecked = seguranca.UtilizaLogin;
        }
        private void AtualizaDiretorios()
        {
            diretorio.Reload();
            viewHelper.SetValue(txtDiretorioImagens, diretorio.DiretorioImagens);
            viewHelper.SetValue(txtDiretorioTemporarios, diretorio.DiretorioTemporarios);
        }
        private void btnSelecionarPasta_Click(object sender, RoutedEventArgs e)
        {
            txtDiretorioLog.Text = FileHelper.SelecionarPasta();
        }
        public override void VIEW_SalvarDados(object sender, RoutedEventArgs e)
        {
            // If the user declines, no section is changed or saved.
            if (!Mensagem.ConfirmaSalvar("", "Confirmação", eGenero.Masculino))
                return;

            try
            {
                log.Ativo = viewHelper.GetBoolValue(chkAtivoLog);
                // Backslashes become forward slashes before saving; for example, C:\logs\app is
                // stored as C:/logs/app.
                log.Diretorio = txtDiretorioLog.Text.Replace("\\", "/");
                log.Save();

                // With no database selected in the list, the stored choice is kept.
                if (cbxDataBase.SelectedItem != null)
                    geral.SelectedDatabase = cbxDataBase.SelectedItem.ToString();
                geral.Save();

                mysql.server = viewHelper.GetStringValue(txtServer);
                mysql.isCliente = viewHelper.GetBoolValue(chkAplicacaoCliente);
                mysql.database = viewHelper.GetStringValue(txtDataBase);
                mysql.uid = viewHelper.GetStringValue(txtUsuario);
                // The password is read from the PasswordBox property directly rather than through
                // viewHelper.
                mysql.password = pswSenha.Password;
                mysql.Save();

                diretorio.DiretorioImagens = viewHelper.GetStringValue(txtDiretorioImagens);
                diretorio.DiretorioTemporarios = viewHelper.GetStringValue(txtDiretorioTemporarios);
                diretorio.Save();

                seguranca.UtilizaLogin = viewHelper.GetBoolValue(chkAtivoUsuarioLogin);
                seguranca.Save();

                // After saving, the controls are filled again from storage, so they show what was
                // actually stored.
                AtualizaCampos();
                Mensagem.SalvarSucesso("", eGenero.Masculino);
            }
            catch (System.Exception)
            {
                // The log, general and other sections saved before the failing one are not rolled
                // back.
                Mensagem.Show("Erro ao salvar configurações.");
            }
        }

        private void btnSelecionaDiretorioImagens_Click(object sender, RoutedEventArgs e)
        {
            txtDiretorioImagens.Text = FileHelper.SelecionarPasta();
        }

        private void btnSelecionarDiretorioTemporario_Click(object sender, RoutedEventArgs e)
        {
            txtDiretorioTemporarios.Text = FileHelper.SelecionarPasta();
        }

        private void btnTestarConexao_Click(object sender, RoutedEventArgs e)
        {
            // The field values are not passed in; the test uses a new MODEL instance.
            if (new MODEL().isConectavel())
                Mensagem.Show("Conectado com sucesso!");
            else
                Mensagem.Show("Não foi possível se conectar!");
        }
        
    }
}
