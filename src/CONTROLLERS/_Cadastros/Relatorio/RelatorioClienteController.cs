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
            String subSqlCliente = "";

            // Interval text is reduced to digits and commas before it is spliced into the SQL IN
            // clauses; an empty result drops that filter entirely.
            String codigosClientes = SomenteCodigos(this.intervaloCodigosClientes);
            String codigosServicos = SomenteCodigos(this.intervaloCodigosServicos);

            if (!String.IsNullOrEmpty(codigosClientes))
            {
                subSqlCliente = " AND cli.codigo IN (" + codigosClientes + ")";
            }

            if (!String.IsNullOrEmpty(codigosServicos))
            {
                subSqlCliente += " AND serv.codigo IN (" + codigosServicos + ")";
            }

            // Grouping is by client only, so MAX(com.dt_emis) is the latest visit; serv.descricao
            // is selected outside the GROUP BY, so which service appears depends on the database's
            // handling of non-aggregated columns.
            SQL.Append(String.Format(
                " SELECT cli.codigo             codigo " +
                "      , cli.nome               nome " +
                "      , cli.dt_nascimento " +
                "      , cli.telefone_pri " +
                "      , serv.descricao         ultimo_servico " +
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
            TelaReport T = new TelaReport("Main.REPORTS.RCliente.ClienteRelatorio.rdlc", "ClienteDataSet", dtCliente);
            T.ShowDialog();
        }

        /// <summary>
        /// Mantém apenas dígitos e vírgulas do intervalo de códigos informado
        /// </summary>
        private static String SomenteCodigos(String pIntervalo)
        {
            if (String.IsNullOrEmpty(pIntervalo))
            {
                return "";
            }
            // Keeps only 0-9 and commas, e.g. "1-5, 8" becomes "15,8", so ranges collapse and are
            // not expanded; a trailing comma such as "3," would still reach the SQL.
            return new String(pIntervalo.Where(c => (c >= '0' && c <= '9') || c == ',').ToArray());
        }
    }
}
