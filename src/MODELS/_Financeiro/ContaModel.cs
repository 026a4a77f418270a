/*
 * Data access for the tcontas account table: ordered listing, search, save of the object held in
 * the objeto field, lookups by code or id, the next free code, and bulk update. The default cash
 * and withdrawal accounts are found by parsing a required parameter's value as an account code.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Core.MVC;
using Main.OBJETOS;
using System.Linq;
using Main.MODELS._Auxiliares;

namespace Main.MODELS._Financeiro
{
    public class ContaModel : Core.MVC.MODEL
    {
        /// <summary>
        /// This is the account Salva writes, so it must be set before Salva is called.
        /// </summary>
        public Conta objeto;

        private string TABELA = "tcontas";

        private ParametrosModel parametros = new ParametrosModel();
        public ContaModel()
        {
            MODEL_SetTabela(TABELA);
        }

        internal IEnumerable GetAll()
        {
            return db.Select<Conta>(TABELA, orderBy: " codigo ");
        }

        internal IEnumerable GetList(string pBuscaGeral)
        {
            return this.MODEL_GetList<Conta>(pBuscaGeral);
        }

        internal IEnumerable GetList(Conta pObjeto)
        {
            return this.MODEL_GetList<Conta>(pObjeto);
        }

        /// <summary>
        /// Any failure is rethrown as TipoMvtoCaixaException carrying only the message; the
        /// original exception is not attached as the inner exception.
        /// </summary>
        internal void Salva()
        {
            try
            {

                this.MODEL_Salva<Conta>(objeto);
            }
            catch (Exception ex)
            {

                throw new TipoMvtoCaixaException(ex.Message);
            }
        }

        internal Conta GetContaByCodigo(long pCodigo)
        {

            // The code is a long, so it is embedded in the filter as a plain number.
            return this.MODEL_Get<Conta>($"codigo = {pCodigo}");
        }

        internal Conta GetContaById(long pId)
        {

            return this.MODEL_Get<Conta>($"id = {pId}");
        }

        /// <summary>
        /// Writes TipoMovimento items to the movement-type table, through its own model.
        /// </summary>
        internal void SalvaLista(List<TipoMovimento> pListTipoMvtoCaixa)
        {
            new TipoMvtoCaixaModel().SalvaLista(pListTipoMvtoCaixa);
        }

        internal long GetProximoCodigo()
        {

            // The next code comes from db.GetProximo on the codigo column of tcontas.
            return db.GetProximo("codigo", TABELA);
        }

        /// <summary>
        /// long.Parse throws if the parameter value is not a whole number, so a non-numeric setting
        /// fails here, before any lookup.
        /// </summary>
        public Conta ContaDefaultCaixa()
        {
            return GetContaByCodigo(long.Parse(parametros.GetParametroObrigatorio("0009")));
        }

        public Conta ContaDefaultSangria()
        {
            return GetContaByCodigo(long.Parse(parametros.GetParametroObrigatorio("0010")));
        }

        internal bool SalvaListaContas(List<Conta> listContas)
        {
            // Returns the result of MODEL_AtualizaLista for the whole list in a single call.
            return this.MODEL_AtualizaLista<Conta>(TABELA, listContas);
        }
    }
}
