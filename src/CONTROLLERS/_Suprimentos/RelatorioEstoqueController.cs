/*
 * Builds the filter for the stock position report and fetches the report as a DataTable. The user
 * picks items one at a time through SelecionaItem, which grows the comma-separated
 * intervaloCodigosItem. GetItensEstoque turns that list and dataReferencia (today by default) into
 * extra conditions for EstoqueModel.GetItensEstoqueDataTable.
 */
using System;
using System.Linq;
using Main.OBJETOS;
using Main.MODELS._Suprimentos;
using System.Data;

namespace Main.CONTROLLERS._Suprimentos
{
    public class RelatorioEstoqueController : Core.MVC.CONTROLLER
    {
        EstoqueModel model = new EstoqueModel();

        private DataTable itensEstoqueDataTable { get; set; }

        public String intervaloCodigosItem { get; set; }

        public DateTime dataReferencia { get; set; }

        public RelatorioEstoqueController()
        {
            dataReferencia = DateTime.Now;
        }

        /// <summary>
        /// Splits on commas, trims spaces and outer quotes, doubles backslashes and single quotes,
        /// then quotes each value: "10, 'A'B" becomes "'10','A''B'".
        /// </summary>
        private static String ListaValoresSql(String pValores)
        {
            var valores = pValores.Split(',')
                .Select(v => v.Trim().Trim('\''))
                .Select(v => "'" + v.Replace("\\", "\\\\").Replace("'", "''") + "'");
            return String.Join(",", valores.ToArray());
        }

        public DataTable GetItensEstoque()
        {
            // Each condition starts with " AND" because the model's query already has a WHERE
            // clause joining movements to items.
            String where = "";
            if (!String.IsNullOrEmpty(intervaloCodigosItem))
            {
                where += " AND it.codigo IN (" + ListaValoresSql(intervaloCodigosItem) + ")";
            }
            where += String.Format(" AND mov.data_movimento <= '{0}'", dataReferencia.ToString("yyyy-MM-dd"));
            return model.GetItensEstoqueDataTable(where);
        }

        internal void SelecionaItem()
        {
            VIEWS.ListaParaSelecaoView listaSelecao = new VIEWS.ListaParaSelecaoView();
            Item itm = listaSelecao.ShowLista<Item>(new ItemModel(), new String[] { "codigo", "descricao" }) as Item;
            if (itm != null && itm.codigo != null)
            {
                if (String.IsNullOrEmpty(intervaloCodigosItem))
                {
                    intervaloCodigosItem = itm.codigo;
                }
                else
                {
                    // Repeated picks are appended as they are, so choosing code 7 twice gives
                    // "7,7".
                    intervaloCodigosItem = intervaloCodigosItem + "," + itm.codigo;
                }
            }
            CONTROLLER_PropriedadeAlterada("");
        }
    }
}
