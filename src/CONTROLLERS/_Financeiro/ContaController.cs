/*
 * Wraps the account model and holds the screen state: the list being edited, listContas, and the
 * selected account, contaSelecionada. Refreshing, selecting or adding an account raises the
 * property-changed notice so bound views update. ListContasRefresh must fill listContas before
 * Novo or the parameterless SalvaLista are used. SalvaLista saves the list only when every account
 * passes its own validation.
 */
using System.Linq;
using System.Collections.Generic;
using Core.MVC;

using Main.MODELS._Financeiro;
using Main.OBJETOS;
using Core;
using Core.HELPERS;

namespace Main.CONTROLLERS._Financeiro
{
    class ContaController : CONTROLLER
    {
        ContaModel model = new ContaModel();

        public Conta contaSelecionada { get; set; }
        public List<Conta> listContas { get; set; }

        public List<Conta> GetListContas(string pBuscaGeral = null) 
        {
            return (List<Conta>)model.GetList(pBuscaGeral);
        }       

        internal long GetProximoCodigo()
        {
            return model.GetProximoCodigo();
        }

        internal Conta GetContaByCodigo(long pCodigo)
        {
            return model.GetContaByCodigo(pCodigo);
        }


        internal List<Conta> GetAll()
        {
            // The "as" cast returns null when the model gives back something other than a
            // List<Conta>.
            return model.GetAll() as List<Conta>;
        }

        internal void Salva(Conta pConta)
        {
            model.MODEL_Salva(pConta);
        }

        internal void SalvaLista(List<Conta> itens)
        {
            model.MODEL_Salva(itens);
        }

        internal void Deleta(Conta item)
        {
            model.MODEL_Deleta(item);
        }

        #region Métodos

        internal void ListContasRefresh()
        {           
            listContas = GetAll();           
            CONTROLLER_PropriedadeAlterada(); 
        }

        internal void SetConta(Conta conta)
        {
            contaSelecionada = conta;
            CONTROLLER_PropriedadeAlterada();
        }

        #endregion

        /// <summary>
        /// The first account whose ValidaObjeto returns a message blocks the whole save. That
        /// message is shown together with the account's codigo, nothing is written, and the method
        /// returns false.
        /// </summary>
        internal bool SalvaLista()
        {    
            //Verifica o Conteudo da Lista, se algum item estiver errado, mostra a mensagem
            var itemErrado = listContas.Where(x => x.ValidaObjeto() != null).FirstOrDefault();
            if (itemErrado != null)
            {
                Mensagem.ValidacaoObjeto(itemErrado.ValidaObjeto() + " Conta:" + itemErrado.codigo);
            }
            else
            {
                return model.SalvaListaContas(listContas);
            }

            return false;
        }

        internal Conta Novo()
        {
            // An id of 0 marks an unsaved account, so only one new account can exist at a time. If
            // one already exists, it is returned without being reselected and without a change
            // notice.
            var contaNovo = listContas.Where(x => x.id == 0).FirstOrDefault();
            if (contaNovo == null)
            {
                var conta = new Conta();
                // The new account takes its code from the model's next code, before anything is
                // saved.
                conta.codigo = GetProximoCodigo();
                listContas.Add(conta);
                contaSelecionada = conta;
                CONTROLLER_PropriedadeAlterada();

                return conta;
            }

            return contaNovo;
        }


    }
}
