/*
 * Model for package sales to customers. Each header row is stored in tpacotes_cliente, and its
 * items are stored in titens_pacote_cliente, linked by pacote_cliente_id.
 */
using System.Collections.Generic;
using Core.MVC;
using Main.OBJETOS;

namespace Main.MODELS._Servicos
{
    public class VendaPacoteModel : MODEL
    {
        /// <summary>
        /// Registered as the model's main table in the constructor, so MODEL_Salva, MODEL_Deleta
        /// and the parameterless MODEL_GetList act on it.
        /// </summary>
        private string TABELA = "tpacotes_cliente";
        private string TB_ITENS_PACOTE_CLIENTE = "titens_pacote_cliente";

        public VendaPacoteModel()
		{
			MODEL_SetTabela(TABELA);
		}

		public bool Salva(PacoteCliente pVendaPacote, List<ItensPacoteCliente> pItensVendaPacote)
		{
			// The && means the items are updated only if the header save returns true. The filter
			// uses the header id, for example id 7 gives "pacote_cliente_id=7".
			return MODEL_Salva(pVendaPacote) && MODEL_AtualizaLista(TB_ITENS_PACOTE_CLIENTE, pItensVendaPacote, "pacote_cliente_id=" + pVendaPacote.id);			
		}

        public bool Deleta(PacoteCliente pVendaPacote)
        {
            return MODEL_Deleta(pVendaPacote);
        }

        public List<PacoteCliente> GetListVendaPacote()
        {
            return MODEL_GetList<PacoteCliente>();
        }

        public List<ItensPacoteCliente> GetItensVendaPacote(PacoteCliente pVendaPacote)
        {
            // Items are selected by the same pacote_cliente_id filter used when saving them.
            return MODEL_GetList<ItensPacoteCliente>(null, "pacote_cliente_id = " + pVendaPacote.id);
        }
    }
}
