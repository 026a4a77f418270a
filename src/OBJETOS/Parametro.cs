/*
 * Represents one system parameter: a code and prefix used for lookups, a name and description, the
 * answer text and a one-letter answer type. GetResposta and IsValido interpret the answer
 * according to that type. ParametroException lets callers of the mandatory lookups in
 * ParametrosModel tell a missing parameter apart from other errors.
 */
using System;
using Core.HELPERS;

namespace Main.OBJETOS
{
    public class Parametro
    {
        public Parametro() { }

        public Parametro(Int64 pId, string pPrefixo, string pCodigo, string pNome, string pDescricao, string pResposta, string pTipo_resposta)
        {
            id = pId;
            prefixo = pPrefixo;
            codigo = pCodigo;
            nome = pNome;
            descricao = pDescricao;
            resposta = pResposta;
            tipo_resposta = pTipo_resposta;
        }

        public Int64 id { get; set; }
        public string prefixo { get; set; }
        public string codigo { get; set; }
        public string nome { get; set; }
        public string descricao { get; set; }
        public string resposta { get; set; }
        public string tipo_resposta { get; set; }

        internal string GetResposta()
        {
            // For type "U", backslashes become forward slashes, so C:\dados\img reads as
            // C:/dados/img. Every other type returns the text unchanged.
            if (tipo_resposta == "U")
                return this.resposta.Replace(@"\", "/");
            else
                return (resposta);
        }

        internal bool IsValido()
        {
            // Each type has its own test: N needs a number, U needs at least one slash or
            // backslash, S accepts anything and T needs a date-time. Any other type, including
            // null, is invalid.
            if (tipo_resposta == "N")
                return ObjetoHelper.IsNumero(resposta);
            if (tipo_resposta == "U")
                return (resposta.IndexOf("/") >= 0 || resposta.IndexOf(@"\") >= 0);
            if (tipo_resposta == "S")
                return true;
            if (tipo_resposta == "T")
                return ObjetoHelper.IsDateTime(resposta);
            else
                return false;
        }
    }

    //Exceção específica para parametros (para tratar casos de continue ou não no processo)
    class ParametroException : Exception
    {
        internal ParametroException()
            : base()
        {
        }
        internal ParametroException(string msg)
            : base(msg)
        {
        }

        internal ParametroException(string msg, Exception ex)
            : base(msg, ex)
        {
        }
    }
}
