/*
 * WinForms form that shows the comanda report. The list constructor turns each Cliente_Comanda
 * into a ComandaReportViewObj and adds the client name and the commission total, both looked up
 * per comanda. The designer code binds listReport as the report's data source, and on load the
 * viewer switches to print layout and renders.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using Microsoft.Reporting.WinForms;

using Main.OBJETOS;
using Main.MODELS._Cadastros;
using Main.MODELS._Servicos;

namespace Main.REPORTS.RComanda
{
    public partial class ComandaReportView : Form
    {
        /// <summary>
        /// The designer code binds this very list instance as ComandaReportDataSet, so rows must be
        /// added to it rather than replacing it with a new list.
        /// </summary>
        private List<ComandaReportViewObj> listReport = new List<ComandaReportViewObj>();

        public ComandaReportView()
        {
            InitializeComponent();
           
        }

       public ComandaReportView(List<Cliente_Comanda> pListClienteComanda)
        {
            Cliente cliente = new Cliente();
            ComandaReportViewObj item;

            foreach (Cliente_Comanda cliComanda in pListClienteComanda)
            {
                item = new ComandaReportViewObj();

                item.id = cliComanda.id;
                item.num_comanda = cliComanda.num_comanda;
                item.cliente_id = cliComanda.cliente_id;
                item.dt_emis = cliComanda.dt_emis;
                item.dt_sistema = cliComanda.dt_sistema;
                item.observacao = cliComanda.observacao;
                item.valor_pago = cliComanda.valor_pago;
                item.valor_total = cliComanda.valor_total;
                item.fechada = cliComanda.fechada;
                item.caixa_id = cliComanda.caixa_id;
                item.num_pacote = cliComanda.num_pacote;

                // Each comanda costs two lookups, so n comandas mean n client queries plus n
                // commission queries; an empty input list gives an empty report.
                cliente = new ClienteModel().GetClienteById(item.cliente_id);

                item.nome_cliente = cliente.nome;
                item.vlr_tot_comissao = new ComandaModel().GetTotalComissaoItensComanda(cliComanda.id);

                listReport.Add(item);
            }

            InitializeComponent();
        }

        private void ComandaReportView_Load(object sender, EventArgs e)
        {
            this.reportViewer1.SetDisplayMode(DisplayMode.PrintLayout);
            this.reportViewer1.RefreshReport();
        }
    }
}
