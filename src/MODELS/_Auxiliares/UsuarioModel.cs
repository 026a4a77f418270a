/*
 * Checks user logins and manages user records in the tusuarios table. Logar and GetUsuario build
 * the same login-and-password condition from escaped text. The other methods list, save and delete
 * records through the shared MODEL helpers, and Deletar works on the usuario field set by
 * SetUsuario.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.MVC;
using Main.OBJETOS;
using Core.DATABASE;
using System.Windows.Controls;
using Core.HELPERS;

namespace Main.MODELS._Auxiliares
{
    class UsuarioModel : MODEL
    {
        public String TABELA = "tusuarios";
        public Usuario usuario = new Usuario();

        public UsuarioModel() {
            MODEL_SetTabela(TABELA);
        }

        /// <summary>
        /// Doubles backslashes and single quotes, so "a'b" becomes "a''b". A null value stays null,
        /// and C# concatenation then turns it into an empty string, giving LOGIN = ''.
        /// </summary>
        private static String EscapaSql(String pValor)
        {
            return pValor == null ? null : pValor.Replace("\\", "\\\\").Replace("'", "''");
        }

        public Boolean Logar(String pLogin,String pSenha)
        {
            String where = " LOGIN = '" + EscapaSql(pLogin) + "' AND SENHA='" + EscapaSql(pSenha) + "' ";
            Int32 result = db.Count(TABELA, where);
            // Succeeds only when exactly one row matches. Zero rows, or two users sharing the same
            // login and password, both give false.
            return result == 1;
        }

        public Usuario GetUsuario(String pLogin, String pSenha)
        {
            String where = " LOGIN = '" + EscapaSql(pLogin) + "' AND SENHA='" + EscapaSql(pSenha) + "' ";
            List<Usuario> list= db.Select<Usuario>(TABELA, null, where, "");
            // Returns the first matching user, or null when no row matches.
            return list.FirstOrDefault();
        }

        internal Int32 GetNumeroDeUsuarios()
        {
            return db.Count(TABELA, "");
        }

        public List<Usuario> BuscaAllUsuarios()
        {
            return MODEL_GetAll<Usuario>();
        }

        public List<Usuario> BuscaUsuarios(Usuario pFiltroUsuario)
        {
            if (pFiltroUsuario == null)
            {
                return BuscaAllUsuarios();
            }
            else
            {
                return MODEL_GetList<Usuario>(pFiltroUsuario);
            }
        }

        public void SetUsuario(Usuario pUsuario)
        {
            usuario = pUsuario;
        }

        public Boolean Salvar(Usuario user)
        {
            MODEL_Salva(user);
            return true;
        }

        public void Deletar()
        {
            db.Delete(TABELA, "id = " + usuario.id);
        }

        public List<Usuario> BuscaGeralUsuarios(String pFiltroUsuario)
        {
            // An empty or null filter text falls back to listing every user.
            if (String.IsNullOrEmpty(pFiltroUsuario))
            {
                return BuscaAllUsuarios();
            }
            else
            {
                return MODEL_GetList<Usuario>(pFiltroUsuario);
            }
        }

        internal Int64 GetProximoCodigo()
        {
            return db.GetProximo("codigo", TABELA, null);
        }
    }
}
