/*
 * Builds a report of services rendered, grouped by professional and service, and shows it. The two
 * Seleciona methods each add one picked code to a comma-separated list and raise a property-change
 * notification so bound fields refresh. ExecutaRelatorio turns those lists and the optional date
 * range into SQL text, loads the result into a DataTable and shows it in a modal report window.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using Core.MVC;
using Main.MODELS._Servicos;
using Main.OBJETOS;
using Main.MODELS._Cadastros;
using Main.MODELS;
using Main.REPORTS;

namespace Main.CONTROLLERS._Servicos._Relatorios
{
    public class RelatorioServicosProfissionalController : CONTROLLER
    {

        public String intervaloCodigosServicos { get; set; }
        public String intervaloCodigosProfissionais { get; set; }
        public DateTime dataServicoIni { get; set; }
        public DateTime dataServicoFim { get; set; }
     

        public void SelecionaServico()
        {
           var serv = new ServicoModel().ListaSelecao("codigo,descricao,valor");

           // The picked record's codigo is added to the list, so picking 7 and then 12 gives
           // "7,12".
           if (String.IsNullOrEmpty(this.intervaloCodigosServicos))
               this.intervaloCodigosServicos = serv.codigo.ToString();
           else
               this.intervaloCodigosServicos = this.intervaloCodigosServicos + "," + serv.codigo.ToString();

           

           base.CONTROLLER_PropriedadeAlterada("");
        }


        public void SelecionaProfissional()
        {
            var prof = new ProfissionalModel().ListaSelecao("codigo,nome");

            if (String.IsNullOrEmpty(this.intervaloCodigosProfissionais))
                this.intervaloCodigosProfissionais = prof.codigo.ToString();
            else
                this.intervaloCodigosProfissionais = this.intervaloCodigosProfissionais + "," + prof.codigo.ToString();

            base.CONTROLLER_PropriedadeAlterada("");
        }


        public void ExecutaRelatorio()
        {
            StringBuilder sql = new StringBuilder();

            sql.Append(@"
            SELECT CONCAT(prof.codigo,' - ',prof.nome) profissional
                 , CONCAT(serv.CODIGO,' - ',serv.descricao) servico
                 , itcomanda.valor_unitario
                 , COUNT(1) qtde_total
                 , SUM(itcomanda.valor_unitario) valor_total
              FROM titens_comanda itcomanda
                 , tservicos serv
                 , tprofissionais prof
             WHERE itcomanda.servico_id = serv.id
               AND prof.ID = itcomanda.profissional_id");

            // Only the parts that parse as a long reach the IN lists, and an empty result adds no
            // filter.
            String codigosServicos = SomenteCodigos(this.intervaloCodigosServicos);
            String codigosProfissionais = SomenteCodigos(this.intervaloCodigosProfissionais);

           if (!String.IsNullOrEmpty(codigosServicos))
                sql.Append(" AND serv.codigo IN (" + codigosServicos + ")");

            if (!String.IsNullOrEmpty(codigosProfissionais))
                sql.Append( " AND prof.codigo IN (" + codigosProfissionais + ")" );

            // The date filter is used only when a start date is set, and the end date is then used
            // as it is. Both dates are written as yyyy-MM-dd inside the SQL text.
            if (dataServicoIni != DateTime.MinValue)
                sql.Append( " AND itcomanda.data_movimento BETWEEN '" + dataServicoIni.ToString("yyyy-MM-dd") + "' AND '" + dataServicoFim.ToString("yyyy-MM-dd") + "'" );

            // Grouping and ordering use the aliases from the SELECT. Sorting by valor_total DESC
            // lists each professional's services from the highest total down.
            sql.Append( @" GROUP BY profissional, servico
                          ORDER BY profissional ASC,valor_total DESC");
           

            DataTable dtServico = new Core.MVC.MODEL().db.SelectDataTable(sql.ToString());

                                 
            // For the table to bind, the dataset name must match the one declared in the .rdlc
            // file.
            TelaReport telareport = new TelaReport("Main.REPORTS.RServicos.ServicosPrestadosReport.rdlc", "ServicoPrestadosDataSet", dtServico);
            telareport.ShowDialog();            
        }

        /// <summary>
        /// Trims each part and keeps only those that long.TryParse accepts, which includes a
        /// leading sign. For example, " 3, x,5" becomes "3,5". Null or empty input is returned
        /// unchanged.
        /// </summary>
        private static String SomenteCodigos(String pIntervalo)
        {
            if (String.IsNullOrEmpty(pIntervalo))
                return pIntervalo;

            var codigos = pIntervalo.Split(',')
                                    .Select(x => x.Trim())
                                    .Where(x => { long codigo; return long.TryParse(x, out codigo); });

            return String.Join(",", codigos);
        }
    }
}
