/*
 * Coordinates the scheduling screen's data. Schedule grids and Horario records go through an
 * AgendaProfissionalModel, and the service, client and professional models turn codes into ids and
 * supply option lists. The read methods catch failures, show a message and return null, so callers
 * must handle null. Saving passes exceptions back to the caller. This class also opens the edit
 * dialog and checks whether any professional exists.
 */
using System;
using System.Collections.Generic;
using Core.MVC;

using Main.MODELS._Servicos;
using Main.OBJETOS;
using Main.MODELS._Cadastros;
using Core.HELPERS;
using Main.VIEWS._Servico;
using System.Windows;

namespace Main.CONTROLLERS
{
    public class AgendaServicoController : CONTROLLER
    {
        AgendaProfissionalModel model = new AgendaProfissionalModel();
        ServicoModel servicos = new ServicoModel();
        ClienteModel clientes = new ClienteModel();
        ProfissionalModel profissionais = new ProfissionalModel();

        /// <summary>
        /// pServicoId defaults to 0, and that value goes to the model's query unchanged.
        /// </summary>
        public List<Core.HELPERS.DataGridMatriz> GetMatrizHorariosParaServico(DateTime pData, long pServicoId = 0)
        {
            return model.GetHorariosParaServico(pData, pServicoId);
        }

        /// <summary>
        /// Unlike the GetHorario overloads, this method does not handle failures here: any
        /// exception reaches the caller with its stack trace kept by the bare throw.
        /// </summary>
        public void SalvaHorario(Horario pHorario)
        {
            try
            {
                model.SalvaHorario(pHorario);
            }                        
            catch (Exception)            
            {
                throw;
            }
        }

        internal Horario GetHorario(Horario pHorario)
        {
            try
            {
                return model.GetHorario(pHorario);
            }
            catch (Exception)
            {
                Mensagem.Show("Não foi possivel buscar horario.");
                return null;
            }
        }

        /// <summary>
        /// Returns the stored Horario that matches all six values. If none exists, it builds an
        /// unsaved one from the codes. Each code is resolved to its record id on its own, and an id
        /// stays at its default when its lookup finds nothing. pHoraFim only filters the search;
        /// the new object gets the date and the start time.
        /// </summary>
        internal Horario GetHorario(long pServicoCodigo, long profissionalCodigo, long clienteCodigo, DateTime data, TimeSpan pHoraIni, TimeSpan pHoraFim)
        {
            try
            {
                var hora = model.GetHorario(pServicoCodigo, profissionalCodigo, clienteCodigo, data, pHoraIni, pHoraFim);
                if (hora == null)
                {
                    var prof = profissionais.GetProfissionalByCodigo(profissionalCodigo);
                    var serv = servicos.GetServicoByCodigo(pServicoCodigo);
                    var cliente = clientes.GetClienteByCodigo(clienteCodigo);
                    hora = new Horario();
                    if (prof != null)
                    {
                        hora.profissional_id = prof.id;
                    }
                    if (serv != null)
                    {
                        hora.servicos_id = serv.id;
                    }
                    if (cliente != null)
                    {
                        hora.cliente_id = cliente.id;
                    }
                    hora.data = data;
                    hora.hora_inicio = pHoraIni;
                }
                return hora;
            }
            catch (Exception)
            {
                Mensagem.Show("Não foi possivel buscar horario.");
                return null;
            }
        }

        internal List<Servico> GetAllServicos()
        {
            // The as cast gives null, not an exception, if GetAll returns a different collection
            // type.
            return servicos.GetAll() as List<Servico>;
        }

        internal void DeleteHorario(Horario horarioSelecionado)
        {
            model.MODEL_Deleta(horarioSelecionado);
        }

        internal void ChamaCadastroHorarios(Horario pHorario)
        {
            new CadastroHorarioView(pHorario).ShowDialog();
        }

        /// <summary>
        /// Passes false to GetAll and reports whether any profissional came back, warning the user
        /// when the list is empty.
        /// </summary>
        internal bool ExisteProfissional()
        {
            var profs = profissionais.GetAll(false) as List<Profissional>;
            var achou = profs.Count > 0;
            if (!achou)
            {
                Mensagem.Show("Não existem profissionais ativos. Cadastre antes de continuar.");
            }
            return achou;
        }
    }
}
