using System;
using System.Globalization;
using System.Reflection;

namespace Core.HELPERS
{
    /// <summary>
    /// Cópias entre objetos por reflexão (classe e subclasse, por exemplo ItensComanda e
    /// AuxItensComanda) e testes de texto. Sem tipos do WPF, para os models carregarem sem ele.
    /// </summary>
    public static class ObjetoHelper
    {
        /// <summary>
        /// Cópia rasa do objeto: as propriedades são copiadas, os objetos referenciados são
        /// compartilhados.
        /// </summary>
        public static object Clone(object pObjeto)
        {
            if (pObjeto == null)
                return null;
            MethodInfo clone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
            return clone.Invoke(pObjeto, null);
        }

        /// <summary>
        /// Nova instância de pTipoBase (classe base de pObjeto) com as propriedades de pTipoBase
        /// copiadas de pObjeto.
        /// </summary>
        public static object GetBase<T>(Type pTipoBase, T pObjeto)
        {
            if (pObjeto == null)
                return null;
            object copia = Activator.CreateInstance(pTipoBase);
            CopiaPropriedades(pObjeto, copia, pTipoBase);
            return copia;
        }

        /// <summary>
        /// Copia para pDestino (criado se nulo) as propriedades de pTipoBase lidas de pBase.
        /// </summary>
        public static void SetBase<T>(ref T pDestino, object pBase, Type pTipoBase)
        {
            if (pDestino == null)
                pDestino = Activator.CreateInstance<T>();
            if (pBase != null)
                CopiaPropriedades(pBase, pDestino, pTipoBase);
        }

        /// <summary>
        /// Converte pObjeto no tipo pTipo (pai ou filho dele): nova instância de pTipo com as
        /// propriedades de mesmo nome e tipo compatível copiadas.
        /// </summary>
        public static object ParseToParent(Type pTipo, object pObjeto)
        {
            if (pObjeto == null)
                return null;
            object destino = Activator.CreateInstance(pTipo);
            CopiaPropriedades(pObjeto, destino, pTipo);
            return destino;
        }

        /// <summary>
        /// Verdadeiro se o texto é um número (cultura atual ou invariante).
        /// </summary>
        public static bool IsNumero(string pValor)
        {
            decimal numero;
            return !String.IsNullOrWhiteSpace(pValor)
                && (Decimal.TryParse(pValor, NumberStyles.Number, CultureInfo.CurrentCulture, out numero)
                    || Decimal.TryParse(pValor, NumberStyles.Number, CultureInfo.InvariantCulture, out numero));
        }

        /// <summary>
        /// Verdadeiro se o texto é uma data/hora (cultura atual, pt-BR ou invariante).
        /// </summary>
        public static bool IsDateTime(string pValor)
        {
            DateTime data;
            return !String.IsNullOrWhiteSpace(pValor)
                && (DateTime.TryParse(pValor, CultureInfo.CurrentCulture, DateTimeStyles.None, out data)
                    || DateTime.TryParse(pValor, new CultureInfo("pt-BR"), DateTimeStyles.None, out data)
                    || DateTime.TryParse(pValor, CultureInfo.InvariantCulture, DateTimeStyles.None, out data));
        }

        /// <summary>
        /// Copia de pOrigem para pDestino cada propriedade pública de pTipo que exista nos dois com
        /// tipo compatível.
        /// </summary>
        private static void CopiaPropriedades(object pOrigem, object pDestino, Type pTipo)
        {
            foreach (PropertyInfo prop in pTipo.GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                PropertyInfo origem = Propriedade(pOrigem.GetType(), prop.Name);
                PropertyInfo destino = Propriedade(pDestino.GetType(), prop.Name);
                if (origem != null && destino != null && Copiavel(origem) && Copiavel(destino)
                    && destino.PropertyType.IsAssignableFrom(origem.PropertyType))
                    destino.SetValue(pDestino, origem.GetValue(pOrigem));
            }
        }

        /// <summary>
        /// A propriedade pública de nome pNome mais próxima de pTipo (uma redeclarada com "new"
        /// na subclasse vence a da base).
        /// </summary>
        private static PropertyInfo Propriedade(Type pTipo, string pNome)
        {
            for (Type tipo = pTipo; tipo != null; tipo = tipo.BaseType)
            {
                PropertyInfo prop = tipo.GetProperty(pNome, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
                if (prop != null)
                    return prop;
            }
            return null;
        }

        private static bool Copiavel(PropertyInfo pPropriedade)
        {
            return pPropriedade.CanRead && pPropriedade.CanWrite && pPropriedade.GetIndexParameters().Length == 0;
        }
    }
}
