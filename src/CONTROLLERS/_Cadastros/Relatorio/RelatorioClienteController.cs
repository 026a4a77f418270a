using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Core.MVC;
using Main.OBJETOS;
using System.Data;
using Main.MODELS._Cadastros;
using Core.HELPERS;
using Main.REPORTS;
using Main.MODELS._Servicos;

namespace Main.CONTROLLERS._Cadastros.Relatorio
{
    /// <summary>
    /// Builds and shows the client report: one row per client with last service date, filtered by
    /// optional client and service code lists.
    /// </summary>
    public class RelatorioClienteController : CONTROLLER
    {
        // Propriedades
        public string intervaloCodigosClientes { get; set; }
        public string intervaloCodigosServicos { get; set; }
        public List<string> listOrdenacao
        {
            get
            {
                return new List<string>()
                {"Codigo Cliente","Última Data Serviço"};
            }
        }

        /// <summary>
        /// Index into listOrdenacao: 0 orders by client code, any other value by last service date.
        /// </summary>
        public int ordenacao { get; set; } 

        /// <summary>
        /// Seleciona o código do Cliente para imprimir os dados em uma sequencia
        /// </summary>
        public void SelecionaCliente()
        {
            Cliente cli = new ClienteModel().ListaSelecao("codigo,nome");
            // Appends the picked client's code to the existing interval text rather than replacing
            // it.
            this.intervaloCodigosClientes = IntervaloHelper.Formata(this.intervaloCodigosClientes, cli.codigo);
            base.CONTROLLER_PropriedadeAlterada();
        }

        /// <summary>
        /// Seleciona o código do serviço para imprimir os dados em uma sequência
        /// </summary>
        public void SelecionaServico() 
        {
            Servico servico = new ServicoModel().ListaSelecao("codigo,descricao,valor");
            this.intervaloCodigosServicos = IntervaloHelper.Formata(this.intervaloCodigosServicos, servico.codigo);
            base.CONTROLLER_PropriedadeAlterada();
        }

        public void ExecutaRelatorio()
        {
            StringBuilder SQL = new StringBuilder();
            // Each interval ("1,4,10-20") becomes IN/BETWEEN filters on its numbers only; an
            // interval with no code drops that filter entirely.
            String subSqlCliente = IntervaloHelper.FormataSQL(" AND cli.codigo", this.intervaloCodigosClientes)
                                 + IntervaloHelper.FormataSQL(" AND serv.codigo", this.intervaloCodigosServicos);

            // Grouping is by client only, so MAX(com.dt_emis) is the latest visit, and the first
            // service of the list ordered newest first is the one from that visit.
            SQL.Append(String.Format(
                " SELECT cli.codigo             codigo " +
                "      , cli.nome               nome " +
                "      , cli.dt_nascimento " +
                "      , cli.telefone_pri " +
                "      , SUBSTRING_INDEX(GROUP_CONCAT(serv.descricao ORDER BY com.dt_emis DESC, com.id DESC SEPARATOR '\\n'), '\\n', 1) ultimo_servico " +
                "      , MAX(com.dt_emis)       ultima_data " +
                "   FROM tclientes cli " +
                "      , tcomandas com " +
                "      , titens_comanda itcom " +
                "      , tservicos serv " +
                "      , tprofissionais prof " +
                "  WHERE com.cliente_id = cli.id " +
                "    AND itcom.comanda_id = com.id " +
                "    AND serv.id = itcom.servico_id " +
                "    AND itcom.profissional_id = prof.id {0} " +
                "  GROUP by cli.codigo, cli.nome, cli.dt_nascimento, cli.telefone_pri ", subSqlCliente));

            if (this.ordenacao == 0)
            {
                SQL.Append(" ORDER BY cli.codigo ASC");
            }
            else
            {
                // Sorts by the aggregate itself, since the alias ultima_data is not referenced in
                // ORDER BY.
                SQL.Append(" ORDER BY MAX(com.dt_emis) ASC");
            }
            
            DataTable dtCliente = new MODEL().db.SelectDataTable(SQL.ToString());

            // The report definition and dataset name must match the embedded rdlc resource, or the
            // report renders empty.
            TelaReport tela = new TelaReport("Main.REPORTS.RCliente.ClienteRelatorio.rdlc", "ClienteDataSet", dtCliente);
            tela.ShowDialog();
        }
    }
}
