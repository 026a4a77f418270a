/*
 * Reads, saves and deletes company records in the tempresas table through the shared MODEL
 * helpers. Deletar removes the row whose id is in the empresa field, so SetEmpresa must be called
 * with the target record first.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using Core.DATABASE;
using Core.MVC;
using Core.HELPERS;
using Main.OBJETOS;

namespace Main.MODELS._Auxiliares
{
    public class EmpresaModel:MODEL
    {
        public String TABELA = "tempresas";

        public Empresa empresa = new Empresa();

        public EmpresaModel()
        {
            MODEL_SetTabela(TABELA);
        }

        public List<Empresa> BuscaAllEmpresas()
        {
            return MODEL_GetAll<Empresa>();
        }

        /// <summary>
        /// A null filter returns every company.
        /// </summary>
        public List<Empresa> BuscaEmpresas(Empresa pFiltroEmpresa)
        {
            if (pFiltroEmpresa == null)
            {
                return BuscaAllEmpresas();
            }
            else
            {
                return MODEL_GetList<Empresa>(pFiltroEmpresa);
            }
        }

        public void SetEmpresa(Empresa pEmpresa)
        {
            empresa = pEmpresa;
        }

        public Boolean Salvar(Empresa emp)
        {
            // Returns true whatever MODEL_Salva does.
            MODEL_Salva(emp);
            return true;
        }

        public void Deletar()
        {
            db.Delete(TABELA, "id = " + empresa.id);
        }
    }
}
