/*
 * Builds and shows the cash register report. The properties hold the filters a bound view sets,
 * and SelecionaCaixa adds a register code picked from a list to the code interval.
 * ExecutaRelatorio turns the filters into a SQL query over registers joined to their cash-flow
 * entries, loads the result into a DataTable and opens it in a modal report window. A date filter
 * counts as unset while its start is DateTime.MinValue, which is the value of a DateTime never
 * assigned.
 */
using System;
using System.Linq;
using System.Text;
using Core.MVC;
using Main.OBJETOS;
using Main.VIEWS;
using Main.MODELS._Suprimentos;
using Main.MODELS._Financeiro;
using System.Data;

namespace Main.CONTROLLERS._Financeiro._Relatorios
{
    public class RelatorioCaixaController : CONTROLLER
    {
        private DateTime _dataAberturaIni;
        public DateTime dataAberturaIni
        {
            get { return _dataAberturaIni; }
            // Setting the start also overwrites the end with the same value, so a lone start date
            // filters a single day; the end must be assigned after the start, or it is lost.
            set { _dataAberturaIni = dataAberturaFim = value; CONTROLLER_PropriedadeAlterada(""); }
        }
        public DateTime dataAberturaFim { get; set; }

        private DateTime _dataFechamentoIni;
        public DateTime dataFechamentoIni
        {
            get { return _dataFechamentoIni; }
            set { _dataFechamentoIni = dataFechamentoFim = value; CONTROLLER_PropriedadeAlterada(""); }
        }
        public DateTime dataFechamentoFim { get; set; }
        public string intervaloCodigosCaixas { get; set; }
        public int ordenacao { get; set; }

        public void SelecionaCaixa()
        {
            // ListaSelecao yields the chosen register or null; on null the interval text is left
            // as it was, but the change notification is still raised.
            Caixa caixa = new CaixaModel().ListaSelecao();

            if (caixa != null)
                intervaloCodigosCaixas = Core.HELPERS.IntervaloHelper.Formata(intervaloCodigosCaixas, caixa.codigo);

            CONTROLLER_PropriedadeAlterada("");
        }

        public void ExecutaRelatorio()
        {
            StringBuilder sql = new StringBuilder();
            sql.Append(@"SELECT caixa.codigo         caixa_codigo
                       , caixa.dt_abertura    caixa_dt_abertura
                       , caixa.dt_fechamento  caixa_dt_fechamento
                       , caixa.sld_inicial
                       , lcto.num_lcto
                       , lcto.data_lcto
                       , lcto.descricao
                       , lcto.observacao
                       , lcto.vlr_lcto
                       , lcto.ind_cred_deb
                    FROM tcaixas caixa
                    JOIN tlancamentos_fluxo_caixa lcto ON lcto.caixa_id = caixa.id");

            if (!string.IsNullOrEmpty(intervaloCodigosCaixas))
                sql.Append(Core.HELPERS.IntervaloHelper.FormataSQL(" AND caixa.codigo", intervaloCodigosCaixas));

            if (dataAberturaIni != DateTime.MinValue)
                sql.Append(Core.HELPERS.IntervaloHelper.FormataSQL(" AND caixa.dt_abertura", dataAberturaIni, dataAberturaFim));

            if (dataFechamentoIni != DateTime.MinValue)
                sql.Append(Core.HELPERS.IntervaloHelper.FormataSQL(" AND caixa.dt_fechamento", dataFechamentoIni, dataFechamentoFim));

            // An ordenacao of 0 sorts by opening date ascending; any other value sorts by final
            // balance descending.
            if (ordenacao == 0)
                sql.Append(" ORDER BY dt_abertura ASC");
            else
                sql.Append(" ORDER BY caixa.sld_final DESC");

            DataTable dataTable = new MODEL().db.SelectDataTable(sql.ToString());

            // The dataset name must match the one declared in the embedded report definition, or
            // the viewer cannot bind these rows.
            Main.REPORTS.TelaReport reportView = new Main.REPORTS.TelaReport("Main.REPORTS.RFinanceiro.CaixasReport.rdlc", "CaixasDataSet", dataTable);
            reportView.ShowDialog();
        }
    }
}
