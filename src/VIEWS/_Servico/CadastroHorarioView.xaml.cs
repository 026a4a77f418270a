/*
 * Editor for booking agenda slots for a client, service and professional on one date. The start
 * and end boxes list slot times from AgendaProfissionalModel, with the end list shifted by one
 * interval. Saving steps from start to end and stores one firm Horario per step through the
 * controller, then closes. The parameterless constructor opens a blank form that asks before
 * saving. The Horario constructor loads a slot, locks the professional choice and enables delete.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Core.MVC;
using Main;
using Main.CONTROLLERS;
using Main.OBJETOS;
using Main.MODELS._Servicos;
using Main.MODELS._Cadastros;
using Core.HELPERS;
using Main.MODELS._Auxiliares;
using Core.ENUM;

namespace Main.VIEWS._Servico
{
    /// <summary>
    /// Interação lógica para CadastroHorarioView.xaml
    /// </summary>
    public partial class CadastroHorarioView : VIEW
    {
        AgendaServicoController controller = new AgendaServicoController();
        AgendaProfissionalModel agendaModel = new AgendaProfissionalModel();
        ServicoModel servicosModel = new ServicoModel();
        ProfissionalModel profissionalModel = new ProfissionalModel();
        ClienteModel clienteModel = new ClienteModel();
        ParametrosModel parametros = new ParametrosModel();
        Servico servicoSelecionado = new Servico();
        Cliente clienteSelecionado = new Cliente();
        Profissional profissionalSelecionado = new Profissional();
        Horario horarioSelecionado = new Horario();
        /// <summary>
        /// Set only by the blank-form constructor; when a slot is being edited it stays false, and
        /// saving skips the confirmation prompt.
        /// </summary>
        bool confirmaSalvar;

        public void Inicializa()
        {
            InitializeComponent();
            btnSelecaoProfissional.IsEnabled = true;
            btnSelecaoServico.IsEnabled = true;
            InitializeComponent();
            this.VIEW_SetMenuBar(this.MenuBar, "S,C");
            SetHorarios();
            SetDataContext();
        }

        public CadastroHorarioView(long pServicosId = 0, string pCodigoProfissionais = null)
        {
            Inicializa();
            confirmaSalvar = true;
        }

        public CadastroHorarioView(Horario pHorario)
        {
            Inicializa();
            // The parameter text must parse as a TimeSpan, otherwise TimeSpan.Parse throws; here
            // it is used only to preselect the end time.
            TimeSpan intervalo = TimeSpan.Parse(this.parametros.GetParametroObrigatorio("0003"));

            // A slot that has a client is reloaded through the controller; one without a client,
            // such as an empty agenda cell, is used as passed.
            if( pHorario.cliente_id != 0) horarioSelecionado = controller.GetHorario(pHorario);
            else horarioSelecionado = pHorario;

            if (horarioSelecionado != null)
            {
                InitializeComponent();
                btnSelecaoProfissional.IsEnabled = false;
                this.VIEW_SetMenuBar(this.MenuBar, "S,A,C");
                dpkDataAgenda.SelectedDate = DateTime.Now;
                if(horarioSelecionado.cliente_id != 0)clienteSelecionado = clienteModel.GetClienteById(horarioSelecionado.cliente_id);
                if (horarioSelecionado.profissional_id != 0) profissionalSelecionado = profissionalModel.GetProfissionalById(horarioSelecionado.profissional_id);
                if (horarioSelecionado.servicos_id != 0) servicoSelecionado = servicosModel.GetServicoById(horarioSelecionado.servicos_id);
                SetHorarios();
                cbxHoraInicio.SelectedItem = horarioSelecionado.hora_inicio;
                // The end time defaults to one interval after the start: with a 30-minute
                // interval, a 09:00 start preselects 09:30.
                cbxHoraFim.SelectedItem = horarioSelecionado.hora_inicio + intervalo;
                dpkDataAgenda.SelectedDate = horarioSelecionado.data;
                SetDataContext();
            }
        }

        private void SetHorarios()
        {
            cbxHoraInicio.ItemsSource = agendaModel.GetHorariosTimeSpan();
            // Each end option is the end of a slot: with a 30-minute interval, slots at 08:00 and
            // 08:30 give end options 08:30 and 09:00.
            cbxHoraFim.ItemsSource = agendaModel.GetHorariosTimeSpan().ConvertAll(h => h + agendaModel.GetIntervaloHorarios());
        }

        private void SetDataContext()
        {
            // An object is bound only when it carries both a code and a text, so the empty objects
            // created with the fields leave their boxes unbound.
            if (servicoSelecionado != null && servicoSelecionado.codigo != 0 && servicoSelecionado.descricao != null)
                txtServicoCodigo.DataContext = txtServicoDescricao.DataContext = servicoSelecionado;
            
            if (clienteSelecionado != null && clienteSelecionado.codigo != 0 && clienteSelecionado.nome != null)
                txtClienteCodigo.DataContext = txtClienteNome.DataContext = clienteSelecionado;

            if (profissionalSelecionado != null && profissionalSelecionado.codigo != 0 && profissionalSelecionado.nome != null)
                txtProfissionalCodigo.DataContext = txtProfissionalNome.DataContext = profissionalSelecionado;
        }

        private void btnSelecaoServico_Click(object sender, RoutedEventArgs e)
        {
            ListaParaSelecaoView lps = new ListaParaSelecaoView();
            this.servicoSelecionado = (Servico)lps.ShowLista<Servico>(this.servicosModel, new string[] { "codigo", "descricao" });
            txtServicoCodigo.DataContext = txtServicoDescricao.DataContext = servicoSelecionado;
        }

        private void btnSelecaoCliente_Click(object sender, RoutedEventArgs e)
        {
            ListaParaSelecaoView lps = new ListaParaSelecaoView();
            this.clienteSelecionado = (Cliente)lps.ShowLista<Cliente>(this.clienteModel, new string[] { "codigo", "nome" });
            txtClienteCodigo.DataContext = txtClienteNome.DataContext = clienteSelecionado;
        }

        private void btnSelecaoProfissional_Click(object sender, RoutedEventArgs e)
        {
            if (servicoSelecionado == null || servicoSelecionado.id == 0) Mensagem.Show("Selecione um serviço antes.");

            ListaParaSelecaoView lps = new ListaParaSelecaoView();
            this.profissionalSelecionado = (Profissional)lps.ShowLista<Profissional>(this.profissionalModel, new string[] { "codigo", "nome" }, pWhere : "ativo = 1");
            txtProfissionalCodigo.DataContext = txtProfissionalNome.DataContext = profissionalSelecionado;
        }

        public override void VIEW_SalvarDados(object sender, RoutedEventArgs e)
        {
            if (confirmaSalvar && !Mensagem.ConfirmaSalvar()) return;

            try
            {
                DateTime data = dpkDataAgenda.SelectedDate.Value;
                TimeSpan horaIni = (TimeSpan)cbxHoraInicio.SelectedItem;
                TimeSpan horaFim = (TimeSpan)cbxHoraFim.SelectedItem;
                TimeSpan intervalo = agendaModel.GetIntervaloHorarios();

                // A missing date makes .Value throw InvalidOperationException, an empty time box
                // makes the unboxing throw NullReferenceException, and an unbound box makes the id
                // reads throw it too. Both errors are caught below and shown as missing fields,
                // leaving the window open.
                Cliente cli = (Cliente)this.txtClienteCodigo.DataContext;
                Servico serv = (Servico)this.txtServicoCodigo.DataContext;
                Profissional prof = (Profissional)this.txtProfissionalCodigo.DataContext;

                // From 09:00 to 10:30 with a 30-minute interval, this stores 09:00, 09:30 and
                // 10:00; the end time itself is never booked.
                for (TimeSpan i = horaIni; i < horaFim; i += intervalo)
                {
                    
                    // The loaded slot is reused only at its own start time, so only that step
                    // carries its other fields, such as its id; every other step gets a new
                    // Horario.
                    if(i != horarioSelecionado.hora_inicio) horarioSelecionado = new Horario();

                    horarioSelecionado.data = data;
                    horarioSelecionado.hora_inicio = i;
                    horarioSelecionado.cliente_id = cli.id;
                    horarioSelecionado.servicos_id = serv.id;
                    horarioSelecionado.profissional_id = prof.id;
                    horarioSelecionado.firme = 1;
                    
                      controller.SalvaHorario(horarioSelecionado);
                   
                }

            }
            catch(InvalidOperationException invalidOp) {
                Mensagem.Show("Todos os campos devem ser informados.");
                return;
            }
            catch(NullReferenceException nullRef){
                Mensagem.Show("Todos os campos devem ser informados."); 
                return;
            }

            this.Close();
        }

        public override void VIEW_ApagarDados(object sender, RoutedEventArgs e)
        {
            // Deletes horarioSelecionado, the slot loaded by the Horario constructor, and closes
            // the window.
            controller.DeleteHorario(horarioSelecionado);
            this.Close();
        }

        private void btnCadastroRapidoCliente_Click(object sender, RoutedEventArgs e)
        {
            CadastroRapidoClienteView viewRapidaCliente = new CadastroRapidoClienteView();
            viewRapidaCliente.ShowDialog();
            // Runs after the quick-entry dialog closes, so the client that view builds becomes the
            // selection and is bound directly.
            clienteSelecionado = viewRapidaCliente.GetClienteFromView(true);
            txtClienteCodigo.DataContext = txtClienteNome.DataContext = clienteSelecionado;
        }

        private void btnAjuda_Click(object sender, RoutedEventArgs e)
        {
            Mensagem.Show("Para utilizar a agenda é necessário cadastrar os servicos do profissional.\r\nVá em: Cadastros>Profissional>Servicos");
        }

       
    }
}
