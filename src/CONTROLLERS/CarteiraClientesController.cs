using Core;
using Core.ENUM;
using Core.HELPERS;
using Core.INTERFACES;
using Core.MVC;
using Main.MODELS._Servicos;
using Main.OBJETOS;
using System;
using System.Collections;
using System.Collections.Generic;


namespace Main.CONTROLLERS
{
    /// <summary>
    /// Links clients to a professional's portfolio through CarteiraClientes rows.
    /// </summary>
    public class CarteiraClientesController : CONTROLLER
    {
        CarteiraClientesModel carteiras = new CarteiraClientesModel();
        ProfissionalModel profissionais = new ProfissionalModel();

        public IEnumerable GetListProfissionais(string pBuscaProfissional = null)
        {
            return profissionais.MODEL_GetList<Profissional>(pBuscaProfissional);
        }

        /// <summary>
        /// The professional's clients whose name contains the search text, in any case; with no
        /// text, all of them.
        /// </summary>
        public List<Cliente_CarteiraClientes> GetListClientes(long pProfissional_id, string pBuscaCliente = null)
        {
            var lista = (List<Cliente_CarteiraClientes>)carteiras.GetList<Cliente_CarteiraClientes>(pProfissional_id);
            if (!String.IsNullOrEmpty(pBuscaCliente))
                lista = lista.FindAll(x => x.nome != null && x.nome.IndexOf(pBuscaCliente, StringComparison.OrdinalIgnoreCase) >= 0);

            return lista;
        }

        internal Cliente ChamaListaClientes()
        {
            return Cliente.ChamaLista();
        }

        /// <summary>
        /// Saves without a confirmation prompt; a failure is reported through Mensagem and not
        /// rethrown.
        /// </summary>
        internal void Salva(CarteiraClientes pCarteira)
        {
            try
            {
                carteiras.MODEL_SalvaSemConfirmacao(pCarteira);
            }
            catch (Exception e)
            {
                Mensagem.UpdateFalha(e, "");
            }
        }

        /// <summary>
        /// Every entry must be a Cliente_CarteiraClientes or the cast in the loop throws. Each is
        /// copied to a CarteiraClientes keeping its id and active flag, and gets the saved id back,
        /// so a second save updates it. Rows saved before a failure stay saved, and the success
        /// message appears once, only after the whole list went through.
        /// </summary>
        internal void Salva(ICollection Lista)
        {
            try
            {
                foreach (Cliente_CarteiraClientes item in Lista)
                {
                    var lCarteira = new CarteiraClientes
                    {
                        id = item.id,
                        profissional_id = item.profissional_id,
                        cliente_id = item.cliente_id,
                        ativo = item.ativo
                    };

                    item.id = carteiras.MODEL_SalvaSemConfirmacao(lCarteira);    
                    
                }

                Mensagem.UpdateSucesso("Carteira de clientes do profissional");
  
            }
            catch (Exception ex)
            {
                Mensagem.Falha("atualizar Carteira de Clientes", ex);
            }   
        }

        internal void Delete(CarteiraClientes pCarteiraCliente)
        {            
            // Nothing is deleted unless the user confirms.
            if (Mensagem.ConfirmaDelete("Cliente da Carteira"))
            {
                carteiras.MODEL_DeletaSemConfirmacao(pCarteiraCliente);
                Mensagem.DeleteSucesso("Cliente da Carteira", eGenero.Masculino);
            }
        }
    }
}
