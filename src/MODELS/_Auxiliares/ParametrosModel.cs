/*
 * Reads system parameter rows from the tparametros table through the MODEL base, which the
 * constructor binds to that table. GetParametro warns and still returns when a parameter is
 * missing or its answer is empty. The Obrigatorio variants warn and then throw ParametroException,
 * so a caller can stop its process. GetParametroToLong builds on GetParametro and parses the
 * answer as a number.
 */
using System;
using System.Collections.Generic;
using Core.MVC;
using Main.OBJETOS;
using Core.HELPERS;

namespace Main.MODELS._Auxiliares
{
    /// <summary>
    /// Classe de Modelo para requisição de parametros do sistema
    /// </summary>
    public class ParametrosModel : Core.MVC.MODEL
    {
        private const string TABELA = "tparametros";

        public ParametrosModel()
            : base()
        {
            MODEL_SetTabela(TABELA);
        }

        /// <summary>
        /// Retorna apenas uma resposta de um parametro
        /// </summary>
        /// <param name="pCodigo"></param>
        public String GetParametro(String pCodigo)
        {
            // pCodigo is concatenated into the filter without quotes, so "0008" yields the
            // condition codigo = 0008.
            Parametro parametro = MODEL_Get<Parametro>("codigo = " + pCodigo);
            if (parametro == null || string.IsNullOrEmpty(parametro.resposta))
            {
                Mensagem.Show("Parametro código: " + pCodigo + " deve ser informado! Verifique antes de continuar.");
            }
            // The warning above does not stop the call: a missing row yields null, and an empty
            // answer is returned as it is.
            return parametro == null ? null : parametro.resposta;
        }

        public String GetParametroObrigatorio(String pCodigo)
        {
            Parametro parametro = MODEL_Get<Parametro>("codigo = " + pCodigo);
            if (parametro == null || string.IsNullOrEmpty(parametro.resposta))
            {
                Mensagem.Show("Parametro código: " + pCodigo + " deve ser informado! Verifique antes de continuar.");
                throw new Main.OBJETOS.ParametroException("CODIGO:" + pCodigo);
            }
            return parametro.resposta;
        }

        public List<Parametro> GetListParametrosObrigatorio(String pCodigo)
        {
            // Every row with this code must carry an answer. The first empty one aborts the whole
            // list with a warning and a ParametroException, and an empty result list is returned
            // unchanged.
            List<Parametro> listaParametros = MODEL_GetListWhere<Parametro>("codigo = " + pCodigo);
            foreach (Parametro parametro in listaParametros)
            {
                if (string.IsNullOrEmpty(parametro.resposta))
                {
                    Core.HELPERS.Mensagem.Show("Parametro código: " + pCodigo + " deve ser informado! Verifique antes de continuar.");
                    throw new Main.OBJETOS.ParametroException("CODIGO:" + pCodigo);
                }
            }
            return listaParametros;
        }

        public List<Parametro> GetListParametrosByPrefixo(String pPrefixo)
        {
            // Unlike the code lookups, the prefix is quoted and every single quote is doubled, so
            // O'X becomes prefixo = 'O''X'.
            return MODEL_GetListWhere<Parametro>(String.Format("prefixo = '{0}'", pPrefixo == null ? null : pPrefixo.Replace("'", "''")));
        }

        internal long GetParametroToLong(string pCodigo)
        {
            string valor = GetParametro(pCodigo);
            // long.Parse throws on a null or non-numeric answer, and by then GetParametro has
            // already shown its warning.
            return long.Parse(valor);
        }
    }
}
