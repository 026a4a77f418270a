/*
 * Stores Profissao records in the tprofissoes table through the MODEL base class. The constructor
 * binds that table. The list methods filter either by free text or by an example object. Salva
 * writes whatever object the caller has put in the public profissao field and rewraps any failure
 * as a ProfissaoException.
 */
using Core.MVC;
using Main.OBJETOS;
using System;
using System.Collections;
using System.Collections.Generic;


namespace Main.MODELS._Servicos
{
    /// <summary>
    /// Model de Profissoes.
    /// </summary>
    /// <seealso cref="Main.OBJETOS.Profissao"/>
    public class ProfissaoModel : MODEL
    {
        public Profissao profissao;
        private string TABELA = "tprofissoes";

        public ProfissaoModel()
        {
            MODEL_SetTabela(TABELA);
        }

        internal IEnumerable GetAllProfissoes()
        {
            return db.Select<Profissao>(TABELA, null, null);
        }

        internal List<Profissao> GetListProfissoes(string pBuscaGeral)
        {
            return  MODEL_GetList<Profissao>(pBuscaGeral);
        }

        internal List<Profissao> GetListProfissoes(Profissao pProfissao)
        {
            return MODEL_GetList<Profissao>(pProfissao);
        }


        internal void Salva()
        {
            try
            {
                MODEL_SalvaSemConfirmacao<Profissao>(profissao);
            }
            catch (Exception ex)
            {
                throw new ProfissaoException(ex.Message);
            }
        }

        internal void Deleta(Profissao pProf)
        {
            // The row is chosen by id alone, concatenated into the filter text, so pProf must not
            // be null.
            db.Delete(TABELA, "id = " + pProf.id );
        }
    }
}
