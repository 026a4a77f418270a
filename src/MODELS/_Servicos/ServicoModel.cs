/*
 * Data access for services in the "tservicos" table, which the constructor registers with the base
 * MODEL. Services can be listed, saved, deleted, and looked up by id or code. A delete first asks
 * for confirmation and then refuses if order items or professional links refer to the service.
 * Save errors come back as ServicoException, and ListaSelecao opens a pick list that returns the
 * chosen service.
 */
using Main.OBJETOS;
using Core.MVC;
using System.Collections.Generic;
using Main.VIEWS;
using System;
using Core.HELPERS;

namespace Main.MODELS._Servicos
{
    public class ServicoModel : MODEL
    {
        private string TABELA = "tservicos";
        public Servico objeto;

        #region CONSTRUTORS

        public ServicoModel()
        {
            MODEL_SetTabela(TABELA);
        }

        #endregion CONSTRUTORS
        #region METHODS

        internal System.Collections.IEnumerable GetAll()
        {
            return db.Select<Servico>(TABELA);
        }

        internal System.Collections.IEnumerable GetList(string pBuscaGeral)
        {
            return MODEL_GetList<Servico>(pBuscaGeral);
        }

        internal System.Collections.IEnumerable GetList(Servico pObjeto)
        {

            return MODEL_GetList<Servico>(pObjeto);
        }

        internal void Salva()
        {
            try
            {
                MODEL_SalvaSemConfirmacao<Servico>(objeto);
            }
            catch (Exception ex)
            {
                // Only the message text moves into the new ServicoException; the original
                // exception is not attached as its inner exception.
                throw new ServicoException(ex.Message);
            }
        }

        internal void Deleta(Servico pObjeto)
        {
            // Checks run in order: confirmation, then order items, then professional links. Each
            // failing step shows a message and stops, so the row is deleted only when nothing
            // refers to it.
            if (!Mensagem.ConfirmaDelete("Serviço"))
                return;

            if (db.ForeignKey(pObjeto.id, "titens_comanda", "servico_id"))
            {
                Mensagem.Show("O Serviço não pode ser excluído, pois existem registros em uma ou mais comandas.");
                return;
            }

            if (db.ForeignKey(pObjeto.id, "tservicos_profissional", "servico_id"))
            {
                Mensagem.Show("O Serviço não pode ser excluído, pois está registrado para um ou mais profissionais.");
                return;
            }

            // This deletes directly by id, without going through the base model's delete.
            db.Delete(TABELA, "id = " + pObjeto.id);
            Mensagem.DeleteSucesso("Servico");
        }

        internal Servico GetServicoByCodigo(long pServicosCodigo)
        {
            // The number is formatted straight into the condition; for example, 42 gives "codigo =
            // 42".
            return MODEL_Get<Servico>(string.Format("codigo = {0}", pServicosCodigo));
        }

        internal Servico GetServicoById(long pServicoId)
        {
             return MODEL_Get<Servico>(string.Format("id = {0}", pServicoId));
        }

        internal void SalvaLista(List<Servico> pListServicos)
        {
            MODEL_AtualizaLista(TABELA, pListServicos);
        }

        internal long GetProximoCodigo()
        {
            // The next code comes from the codigo column of this table and is not reserved until a
            // row with it is saved.
            return db.GetProximo("codigo", TABELA);
        }

        #endregion METHODS
        #region Lista De Seleção
        /// <summary>
        /// Retorna o objeto selecionado
        /// </summary>
        /// <param name="pColunas">colunasm a serem exibidas separadas por ","</param>
        /// <param name="pFiltro">definição do filtro </param>
        /// <returns></returns>
        public Servico ListaSelecao(string pColunas, string pFiltro = null, string pWhere = null, string pOrderBy = null)
        {
            // Columns are split on commas without trimming, so "codigo, descricao" yields "
            // descricao" with a leading space.
            string[] colunas = pColunas.Split(',');
            Main.VIEWS.ListaParaSelecaoView listaSelecao = new Main.VIEWS.ListaParaSelecaoView();
            // The view gets a new ServicoModel rather than this one. The as cast gives null if the
            // view returns nothing or returns another type.
            return listaSelecao.ShowLista<Servico>(new Main.MODELS._Servicos.ServicoModel(), colunas, pFiltro,pWhere,pOrderBy) as Servico;
        }
        #endregion
    }
}
