/*
 * Data records for appointments. Horario carries the professional, client and service ids with a
 * date and start time, and can report whether the required ids are set or which field is missing
 * first. HorarioClienteAgenda adds client and service names and codes. HorasDoDiaAgenda adds two
 * text fields and can be built by copying a HorarioClienteAgenda. HorarioMatriz groups clients and
 * professionals under one time label.
 */
using System.Windows;
using Core.HELPERS;
using System;

namespace Main.OBJETOS
{
    public class Horario
    {
        public long id { get; set; }
        public long profissional_id { get; set; }
        public long cliente_id { get; set; }
        public long servicos_id { get; set; }
        public TimeSpan hora_inicio { get; set; }

        public long firme { get; set; }
        public string observacao { get; set; }
        public DateTime data { get; set; }

        /// <summary>
        /// Valid only when the professional, client and service ids are all nonzero; for example,
        /// profissional_id 3, cliente_id 0 and servicos_id 7 yields false.
        /// </summary>
        public bool IsValido()
        {
            if (profissional_id != 0 && cliente_id != 0 && servicos_id != 0)
            {
                if (data == null || hora_inicio == null)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Checks run in a fixed order: professional, service, client, then date or hour. Returns
        /// the name of the first missing field, or null when all pass.
        /// </summary>
        public string GetCampoInvalido()
        {
            if (profissional_id == 0)
            {
                return "profissional";
            }
            else
            {
                if (servicos_id == 0)
                {
                    return "serviço";
                }
                else
                {
                    if (cliente_id == 0)
                    {
                        return "cliente";
                    }
                    else
                    {
                        if (data == null || hora_inicio == null)
                        {
                            return "data ou hora";
                        }
                        else
                        {
                            return null;
                        }
                    }
                }
            }
        }

    }

    public class HorarioClienteAgenda : Horario
    {
        public long codigo_cliente { get; set; }
        public string nome_cliente { get; set; }
        public long codigo_servico { get; set; }
        public string descricao_servico { get; set; }
    }

    public class HorasDoDiaAgenda : HorarioClienteAgenda
    {
        public string hora { get; set; }
        public string dado { get; set; }
        /// <summary>
        /// With a null argument nothing is copied and every field keeps its default. Otherwise only
        /// the listed fields are copied, so cliente_id and firme stay zero, and hora and dado are
        /// left for the caller to set.
        /// </summary>
        public HorasDoDiaAgenda(HorarioClienteAgenda pHorario = null)
        {
            if (pHorario != null)
            {
                id = pHorario.id;
                servicos_id = pHorario.servicos_id;
                profissional_id = pHorario.profissional_id;
                data = pHorario.data;
                hora_inicio = pHorario.hora_inicio;
                observacao = pHorario.observacao;
                nome_cliente = pHorario.nome_cliente;
                codigo_cliente = pHorario.codigo_cliente;
                codigo_servico = pHorario.codigo_servico;
                descricao_servico = pHorario.descricao_servico;
            }
        }
    }

    /// <summary>
    /// Groups Cliente and Profissional arrays under a single horario text.
    /// </summary>
    public class HorarioMatriz
    {
        public string horario { get; set; }
        public Cliente[] cliente { get; set; }
        public Profissional[] profissional { get; set; }
    }

}
