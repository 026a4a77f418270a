/*
 * Thin controller over TipoMvtoCaixaModel for cash movement types: it lists them, saves a whole
 * list, gives the next code and filters by credit or debit.
 */
using System.Collections.Generic;
using Main.OBJETOS;
using Main.MODELS._Financeiro;

namespace Main.CONTROLLERS._Financeiro
{
    class TipoMvtoCaixaController
    {
        private TipoMvtoCaixaModel model = new TipoMvtoCaixaModel();
        public List<TipoMovimento> GetListTipoMvtoCaixa( string pBuscaGeral=null)
        {
            // The cast throws InvalidCastException unless GetList actually returns a
            // List<TipoMovimento>.
            return (List<TipoMovimento>)model.GetList(pBuscaGeral);
        }
                
        public bool SalvarTipoMvtoCaixa(List<TipoMovimento> pListTipoMvtoCaixa)
        {
            model.SalvaLista(pListTipoMvtoCaixa);
            // Returns true whenever SalvaLista returns; any exception it throws propagates to the
            // caller.
            return true;
        }


        internal long GetProximoCodigo()
        {
            return model.GetProximoCodigo();
        }


        internal List<TipoMovimento> GetTipoMvtoCaixaCredDeb(string pTipo)
        {
            return model.GetTipoMvtoCaixaCredDeb(pTipo);
        }

        internal TipoMovimento GetTipoMvtoCaixaByCodigo(long pCodigo)
        {
            // The code goes into a filter string, for example 12 gives "codigo= 12".
            return model.MODEL_Get<TipoMovimento>("codigo= "+pCodigo);
        }
    }
}
