/*
 * Handles data access for cash-movement types stored in ttipos_mvto_caixa, using the MODEL base
 * that the constructor binds to that table. Lookups go either through the MODEL_ helpers or
 * straight to db.Select and db.GetProximo. Salva writes the public objeto field, so a caller sets
 * objeto before calling it. Each of the three default lookups reads one parameter through
 * ParametrosModel, parses it as a number and fetches the movement type whose codigo matches it.
 */
using Core.MVC;
using Main.OBJETOS;
using System;
using System.Collections.Generic;
using System.Linq;
using Core.HELPERS;
using Main.MODELS._Auxiliares;

namespace Main.MODELS._Financeiro
{
    /// <summary>
    /// Classe de modelo para o cadastro de tipos de movimento de caixa
    /// </summary>
    public class TipoMvtoCaixaModel : MODEL
    {
        /// <summary>
        /// Record persisted by Salva; the caller assigns it before the call.
        /// </summary>
        public TipoMovimento objeto;
        /// <summary>
        /// Nine in-memory movement types with codes 1 to 9. Their text column carries "C" or "D",
        /// the same values that GetTipoMvtoCaixaCredDeb filters on.
        /// </summary>
        List<TipoMovimento> defaults = new List<TipoMovimento>(new TipoMovimento[]
                {
                      new TipoMovimento(1, 1, "Deposito Inicial"          ,"C",1,0),
                      new TipoMovimento(2, 2, "Sangria"                   ,"D",1,1),
                      new TipoMovimento(3, 3, "Vale ao Profissional"      ,"D",1,1),
                      new TipoMovimento(4, 4, "Reembolso ao Cliente"      ,"D",1,1),
                      new TipoMovimento(5, 5, "Pagamento de Comissão"     ,"D",1,1),
                      new TipoMovimento(6, 6, "Receita Diversa"           ,"C",1,1),
                      new TipoMovimento(7, 7, "Despesa Diversa"           ,"D",1,1),
                      new TipoMovimento(8, 8, "Receita Comanda"           ,"C",1,1),
                      new TipoMovimento(9, 9, "Pagamento Comissão"        ,"D",1,1)
                });
        private String TABELA = "ttipos_mvto_caixa";

        public TipoMvtoCaixaModel() : base() { MODEL_SetTabela(TABELA); }

        internal System.Collections.IEnumerable GetAll()
        {
            // Reads every row directly, with no filter, ordered by codigo.
            return db.Select<TipoMovimento>(TABELA, null, null, " codigo ");
        }
        internal System.Collections.IEnumerable GetList(string pBuscaGeral)
        {
            return MODEL_GetList<TipoMovimento>(pBuscaGeral);
        }

        internal System.Collections.IEnumerable GetList(TipoMovimento pObjeto)
        {
            return MODEL_GetList<TipoMovimento>(pObjeto);
        }

        internal void Salva()
        {
            try
            {
                MODEL_SalvaSemConfirmacao<TipoMovimento>(objeto);
            }
            catch (Exception ex)
            {
                // Any failure during the save is rethrown as TipoMvtoCaixaException, carrying only
                // the original message.
                throw new TipoMvtoCaixaException(ex.Message);
            }
        }

        internal TipoMovimento GetTipoMvtoCaixaByCodigo(Int64 pTipoMvtoCaixaCodigo)
        {
            // Looks up by the business codigo, while GetTipoMvtoCaixaById uses the row id. The
            // three default lookups below go through this method.
            return MODEL_Get<TipoMovimento>("codigo = " + pTipoMvtoCaixaCodigo);
        }

        internal TipoMovimento GetTipoMvtoCaixaById(Int64 pTipoMvtoCaixaId)
        {
            return MODEL_Get<TipoMovimento>("id = " + pTipoMvtoCaixaId);
        }

        internal void SalvaLista(List<TipoMovimento> pListTipoMvtoCaixa)
        {
            this.MODEL_AtualizaLista<TipoMovimento>(TABELA, pListTipoMvtoCaixa, null);
        }


          /// <summary>
          /// Continua no model por que não há necessidade de máscara
          /// </summary>
        internal long GetProximoCodigo()
        {
            // Next free codigo in the table, computed by the db layer with no extra condition.
            return db.GetProximo("codigo", TABELA, null);
        }

        internal List<TipoMovimento> GetTipoMvtoCaixaCredDeb(String pTipo)
        {
            // pTipo is placed into the IN list as it is, so callers pass already-quoted values
            // such as "'C'" or "'C','D'".
            return db.Select<TipoMovimento>("ttipos_mvto_caixa", null, " ind_cred_deb in (" + pTipo + ") ", null);
        }

        internal TipoMovimento GetDefaultMovimentoCaixa()
        {
            // Parameter 0008 holds a codigo. If it is missing or empty, GetParametro warns and the
            // parse throws before any lookup is made.
            return GetTipoMvtoCaixaByCodigo(new ParametrosModel().GetParametroToLong("0008"));
        }


        internal TipoMovimento GetDefaultMovimentoComanda()
        {
            // Same path as above, reading parameter 0006.
            return GetTipoMvtoCaixaByCodigo(new ParametrosModel().GetParametroToLong("0006"));
        }


        internal TipoMovimento GetTipoMvtoDefaultSangria()
        {
            // Same path as above, reading parameter 0013.
            return GetTipoMvtoCaixaByCodigo(new ParametrosModel().GetParametroToLong("0013"));
        }
    }
}
