using Core.AppConfig;
using Core.HELPERS;
using Core.MVC;
using Core.UTIL;
using System;
using System.ComponentModel;
using System.Windows;
using MessageBox = System.Windows.MessageBox;
using Main.MODELS;
using System.Windows.Threading;
using LicenceValidator;

namespace Main.VIEWS
{
    /// <summary>
    /// Lógica interna para Inicio.xaml
    /// </summary>
    public partial class Inicio : Window
    {
        private BackgroundWorker background = new BackgroundWorker();
        private Core.AppConfig.VersaoSoftware versao = new Core.AppConfig.VersaoSoftware();

        private DispatcherTimer timer;
        private string status;

        public Inicio()
        {
            // Para ser compilado com Target = .NET 4.0 Client Profile (application.manifest -> supportedRuntime) 
            InitializeComponent();

            try
            {
                DateTime minhaData = WebHelper.GetNetworkTime();
                DateTime dataAtual = minhaData.Add(new TimeSpan(-3, 0, 0));

                if (dataAtual.Date != DateTime.Now.Date)
                {
                    Mensagem.Erro("A data do computador está errada. Favor ajuste para: " + dataAtual.Date.ToString("dd/MM/yyyy"), "Atenção");
                    new DebugHelper("Erro-Inicializacao-log").Log("Erro inicialização: Data errada: " + DateTime.Now.Date.ToShortDateString());
                    this.Close();
                    return;
                }
            }
            catch (Exception)
            {
                Mensagem.Show("Não foi possível se conectar ao servidor para verificar a data atual.");
            }

            #region Validacao de Licenca

            try
            {
                var lc = new LicenceController();
                var licenca = lc.licenca;

#if(!DEBUG)
                if (!licenca.isValida)
                {
                    new LicenceView().ShowDialog();
                    lc.AtualizaValidade();

                    if (!lc.licenca.isValida)
                    {
                        this.Close();
                        return;
                    }
                }
#endif
            }
            catch (Exception)
            {
                Mensagem.Show("Não foi possível validar sua licença. Por favor verifique a conexão com a internet.");
            }

            #endregion

            string reticencias = ".";

            this.timer = new DispatcherTimer();
            this.timer.Interval = TimeSpan.FromSeconds(1.0);
            this.timer.Start();
            this.timer.Tick += (s, a) =>
                {
                    this.lblStatus.Content = this.status + reticencias;
                    if (reticencias.Length == 3)
                        reticencias = ".";
                    else
                        reticencias += ".";
                };

            lblVersao.Content = versao.versao;

            IniciaBackgroundWorker();
        }

        private void Window_Initialized(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Execução em background que roda depois de ter sido iniciado o RunWorkerAsync()
        /// </summary>
        private void IniciaExecucao(object sender, DoWorkEventArgs e)
        {
            try
            {
                MODEL model = new MODEL();
                var appConfig = new Mysql();

                // Se for computador cliente não precisa tentar iniciar servidor local
                if (!appConfig.isCliente)
                {
                    // Servidor local online?
                    background.ReportProgress(25, "Abrindo servidor local");
                    if (!model.AbreServidor())
                    {
                        Mensagem.Erro("Não foi possível executar o servidor de banco de dados.", "Atenção");
                    }
                }

                background.ReportProgress(10, "Procurando servidor");
                model.TentaConectar();

                
                background.ReportProgress(50, "Carregando módulos e componentes");
                model.AtualizandoEstrutura();

                background.ReportProgress(75, "Carregando dados default");

                new DadosDefault();
                background.ReportProgress(100, "Feito!");
                appConfig.Save();
            }
            catch (Exception ex)
            {
                new DebugHelper("Erro-Inicializacao-log").Log("Erro inicialização:" + ex.Message + " - " + ex.StackTrace);
                Mensagem.Falha("Não foi possível conectar ao banco de dados ou atualizar sua estrutura. Verifique as configurações da aplicação.", ex);
            }

        }

        /// <summary>
        /// Execução após o termino da execução do backgroundWorker
        /// </summary>
        private void ExecucaoCompleta(object sender, RunWorkerCompletedEventArgs e)
        {
            // Verificando se vai utilizar tela de autenticação
            if (new Seguranca().UtilizaLogin)
            {
                new LoginView().Show();
            }
            else
            {
                new MenuPrincipalView().Show();
            }


            var novidades = new NovidadesView();
            if (novidades.HasNovidades())
            {
                novidades.ShowDialog();

                if (novidades.chkNaoMostrar.IsChecked == true)
                {
                    novidades.sistema.Save();
                }

            }

            timer.Stop();
            this.Close();
        }

        /// <summary>
        /// Atualiza status do processo para ser apresentado na tela
        /// </summary>
        private void StatusChanged(object sender, ProgressChangedEventArgs e)
        {
            this.status = e.UserState.ToString();
            progressBar1.Value = e.ProgressPercentage;
        }

        private void IniciaBackgroundWorker()
        {
            background.WorkerReportsProgress = true;
            background.DoWork += IniciaExecucao;
            background.RunWorkerCompleted += ExecucaoCompleta;
            background.ProgressChanged += StatusChanged;

            background.RunWorkerAsync();
        }
    }
}
