/*
 * Backs the screen that links professionals to services. It searches professionals, then turns one
 * professional's service links into grid rows, and fills each row with its service and
 * professional looked up by id. Saves of a single link or a whole list go through the professional
 * model only after the user confirms. Deleting a link asks for nothing and shows no message here.
 */
using System;
using System.Collections.Generic;
using Main.MODELS._Servicos;
using Main.OBJETOS;
using Core.HELPERS;

namespace Main.CONTROLLERS
{
    public class ServicosProfissionalController : Core.MVC.CONTROLLER
    {
        private ProfissionalModel profissionais = new ProfissionalModel();
        internal ServicoModel servicos = new ServicoModel();

        #region Methods
        public System.Collections.IEnumerable GetListProfissionais(string pBuscaProfissional=null)
        {
            return profissionais.GetListProfissionais(pBuscaProfissional);
        }

        internal List<AuxServicosProfissional> GetListServicosProfissional(Main.OBJETOS.Profissional pProfissional)
        {
            // A new list is returned on every call, so callers can keep or change it without
            // affecting later calls.
            List<AuxServicosProfissional> retorno = new List<AuxServicosProfissional>();
            // With no professional selected (e.g. after a search) the services grid is empty.
            if (pProfissional == null)
                return retorno;
            
            // These are the raw link records; each one is wrapped below so the grid can show the
            // related objects, not just their ids.
            List<Main.OBJETOS.ServicosProfissional> listParente = profissionais.GetServicos(pProfissional);

            foreach (ServicosProfissional servPro in listParente)
            {
                AuxServicosProfissional auxServico = new AuxServicosProfissional();
                // The row copies its ids from the link record, and those ids drive the two lookups
                // below.
                auxServico.SetParente(servPro);

                if (auxServico != null)
                {
                    // Each row costs two extra queries, one for the service and one for the
                    // professional, so a long list means many round trips.
                    auxServico.servico = servicos.GetServicoById(auxServico.servico_id);
                    auxServico.profissional = profissionais.GetProfissionalById(auxServico.profissional_id);
                }

                retorno.Add(auxServico);
            }
            
            return retorno;
        }

        internal void SalvaServicoProfissional(ServicosProfissional servicosProfissional)
        {
            // If the user declines, nothing is written and no success message appears.
            if (Mensagem.ConfirmaSalvar())
            {
                profissionais.SetServico(servicosProfissional);
                Mensagem.SalvarSucesso();
            }
        }
        /// <summary>
        /// Saves every link after one confirmation; each row gets its saved id back, so a second
        /// save updates it. A failure partway through leaves the earlier links saved and passes
        /// the exception up.
        /// </summary>
        internal void SalvaListaServicosProfissional(List<AuxServicosProfissional> pServicosProfissional)
        {
            if (Mensagem.ConfirmaSalvar())
            {
                try
                {
                    foreach (AuxServicosProfissional item in pServicosProfissional)
                    {
                        ServicosProfissional pai = item.GetParente();
                        profissionais.SetServico(pai);
                        item.id = pai.id;
                    }
                    Mensagem.SalvarSucesso();
                }
                catch (Exception)
                {
                    throw;
                }
            }
        }

        internal void DeletaServicoProfissional(ServicosProfissional pSP)
        {

            // There is no confirmation or success message here, so the caller must ask and report
            // if the user should see either.
            profissionais.DeletaVinculoServico(pSP);
        }

        #endregion
    }
}
