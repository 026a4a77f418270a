/*
 * Builds and shows a report of services per client. SelecionaServico and SelecionaCliente each
 * append one picked code to a comma-separated string and then signal a property change.
 * ExecutaRelatorio turns those strings, the date range, the grouping flag and the ordering choice
 * into one SQL query over tcomandas, titens_comanda, tclientes and tservicos. The query counts
 * item rows and averages and sums their unit values, and the result goes to a modal TelaReport.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Main.OBJETOS;
using Main.MODELS._Servicos;
using System.Windows;
using Main.MODELS._Suprimentos;
using Core.AppConfig;
using Core;
using Core.MVC;
using Main.MODELS._Cadastros;
using Main.REPORTS;

namespace Main.CONTROLLERS._Servicos._Relatorios {
    public class RelatorioServicosClienteController : CONTROLLER  {

        public String intervaloCodigosServicos { get; set; }
        public String intervaloCodigosClientes { get; set; }

        public DateTime dataServicoIni { get; set; }
        public DateTime dataServicoFim { get; set; }

        public int agruparServico { get; set; }
        public int ordenacao { get; set; }

        /// <summary>
        /// The defaults group by client and service (agruparServico 1) and order by client, then
        /// total value (ordenacao 0).
        /// </summary>
        public RelatorioServicosClienteController()
        {
            agruparServico = 1;
            ordenacao = 0;
        }

        public void SelecionaServico()
        {
            Servico servico = new ServicoModel().ListaSelecao("codigo,descricao,valor");
            // The first pick sets the string; each later pick appends ",code", so picking 5 and
            // then 9 gives "5,9". Duplicates are kept.
            if (string.IsNullOrEmpty(intervaloCodigosServicos)) {
                intervaloCodigosServicos = servico.codigo.ToString();
            } else {
                intervaloCodigosServicos = intervaloCodigosServicos + "," + servico.codigo.ToString();
            }
            CONTROLLER_PropriedadeAlterada("");
        }

        public void SelecionaCliente()
        {
            Cliente cliente = new ClienteModel().ListaSelecao("codigo,nome");
            if (string.IsNullOrEmpty(intervaloCodigosClientes)) {
                intervaloCodigosClientes = cliente.codigo.ToString();
            }
            else {
                intervaloCodigosClientes = intervaloCodigosClientes + "," + cliente.codigo.ToString();
            }
            CONTROLLER_PropriedadeAlterada("");
        }

        /// <summary>
        /// Keeps only the parts that parse as Int64 and reformats each one, so " 12, abc,7" becomes
        /// "12,7". Null, empty or wholly non-numeric input gives "", which callers treat as no
        /// filter. Only digits and commas reach the IN lists below.
        /// </summary>
        private static String SomenteCodigos(String intervalo)
        {
            List<String> codigos = new List<String>();
            if (!string.IsNullOrEmpty(intervalo))
            {
                foreach (String parte in intervalo.Split(','))
                {
                    Int64 codigo;
                    if (Int64.TryParse(parte.Trim(), out codigo))
                    {
                        codigos.Add(codigo.ToString());
                    }
                }
            }
            return String.Join(",", codigos.ToArray());
        }

        public void ExecutaRelatorio()
        {
            StringBuilder query = new StringBuilder();

            StringBuilder where = new StringBuilder();

            query.Append(@"
            SELECT concat(cliente.codigo,' - ',cliente.nome) cliente
                 , concat(servico.codigo,' - ', servico.descricao) servico
                 , COUNT(1)  qtde_total
                 , AVG(itcomanda.valor_unitario) valor_unitario
                 , SUM(itcomanda.valor_unitario) valor_total
                 FROM tcomandas comanda
                 JOIN titens_comanda itcomanda ON (itcomanda.comanda_id = comanda.id)
                 JOIN tclientes cliente ON (comanda.cliente_id = cliente.id)
                 LEFT JOIN tservicos servico ON (itcomanda.servico_id = servico.id) ");

            String codigosServicos = SomenteCodigos(intervaloCodigosServicos);
            if (!string.IsNullOrEmpty(codigosServicos))
            {
                where.Append(" AND servico.codigo IN ("+codigosServicos+")");
            }

            String codigosClientes = SomenteCodigos(intervaloCodigosClientes);
            if (!string.IsNullOrEmpty(codigosClientes))
            {
                where.Append(" AND cliente.codigo IN ("+codigosClientes+")");
            }

            // The date filter is added only when the start date is set. The end date is used as
            // given, and both dates are written as yyyy-MM-dd strings for an inclusive BETWEEN.
            if (dataServicoIni != DateTime.MinValue)
            {
                where.Append(" AND itcomanda.data_movimento BETWEEN '"+dataServicoIni.ToString("yyyy-MM-dd")+"' AND '"+dataServicoFim.ToString("yyyy-MM-dd")+"'");
            }

            if (where.Length > 0)
            {
                // Every condition begins with " AND", so dropping the first four characters
                // removes the leading " AND" and leaves the rest intact.
                query.Append("WHERE " + where.ToString().Substring(4));
            }

            // Any value other than 1 groups by client only.
            if (agruparServico == 1)
            {
                query.Append(" GROUP BY cliente, servico");
            }
            else
            {
                query.Append(" GROUP BY cliente");
            }

            // Values outside 0–3 append no ORDER BY.
            switch (ordenacao)
            {
                case 0: query.Append(" ORDER BY cliente, valor_total"); break;
                case 1: query.Append(" ORDER BY cliente, qtde_total"); break;
                case 2: query.Append(" ORDER BY valor_total"); break;
                case 3: query.Append(" ORDER BY qtde_total"); break;
            }

            System.Data.DataTable dataTable = new MODEL().db.SelectDataTable(query.ToString());
            // The grouping flag is also passed to the report as a parameter, so the report layout
            // can follow the query's grouping.
            TelaReport tela = new TelaReport("Main.REPORTS.RServicos.ServicosClientesReport.rdlc", "ServicosClientesDataSet", dataTable);
            tela.SetParametro("agruparServico", agruparServico.ToString());
            tela.ShowDialog();
        }

    }
}
