/*
 * Runs a patch's root operators on each Execute call. It keeps a list of the owner's operators,
 * filled when the owner is set, kept in step through the patch's EntityAdded and EntityRemoved
 * events, and cleared when the owner is removed. Each call first resets every listed operator's
 * output ports, then runs each root operator inside an OperatorDiagnostics push and pop, logging
 * errors without rethrowing.
 */
using Quadavel.Packages.Vibe.Player.DomainModels.Operators;
using Quadavel.Packages.Vibe.Player.DomainModels.Ports;
using Quadavel.Packages.Vibe.Player.Services;
using System.Diagnostics;

namespace Quadavel.Packages.Vibe.Player.DomainModels.Systems
{
    public sealed class OperatorProcessingSystem : SystemBase
    {
        private readonly List<Operator> _operators = new();

        public override void Execute()
        {
            // All output ports are reset before any operator runs, so no reset falls between two
            // operators' executions within one call.
            foreach (Operator op in _operators)
            {
                foreach (var port in op.OutPorts)
                {
                    port.ResetFrameState();
                }
            }

            foreach (Operator op in _operators)
            {
                if (op.Execute == null || !IsRoot(op))
                {
                    continue;
                }

                // The flag is read again for each root, so a change made while roots run takes
                // effect from the next root on.
                if (ShouldSuppressExecution())
                {
                    continue;
                }

                Exception? exception = null;
                OperatorDiagnostics.PushOperator(op);
                long startTicks = Stopwatch.GetTimestamp();
                try
                {
                    op.Execute();
                }
                catch (Exception ex)
                {
                    exception = ex;
                    Log.LogError("Error while executing " + op.Label + " or its successors", ex);
                }
                finally
                {
                    // Pop runs in finally so every push is matched even when Execute throws, and
                    // the caught exception, or null, is passed along.
                    OperatorDiagnostics.PopOperator(startTicks, exception);
                }
            }
        }

        /// <summary>
        /// A root has no TriggerPort input with read links; an operator with no input ports, or
        /// only non-trigger ones, counts as a root.
        /// </summary>
        private static bool IsRoot(Operator op)
        {
            foreach (var port in op.InPorts)
            {
                if (port is TriggerPort trigger && trigger.ReadLinks.Count > 0)
                {
                    return false;
                }
            }

            return true;
        }

        private bool ShouldSuppressExecution()
        {
            return Owner?.SuppressRootOperatorsThisExecution == true;
        }

        protected override void OnOwnerSet()
        {
            var patch = Owner;
            if (patch is null)
            {
                return;
            }

            _operators.AddRange(patch.Entities.OfType<Operator>());
            patch.EntityAdded += OnEntityAdded;
            patch.EntityRemoved += OnEntityRemoved;
        }

        protected override void OnOwnerRemoving()
        {
            var patch = Owner;
            if (patch is null)
            {
                return;
            }

            patch.EntityAdded -= OnEntityAdded;
            patch.EntityRemoved -= OnEntityRemoved;
            _operators.Clear();
        }

        private void OnEntityAdded(IPatchEntity entity)
        {
            if (entity is Operator op)
            {
                _operators.Add(op);
            }
        }

        private void OnEntityRemoved(IPatchEntity entity)
        {
            if (entity is Operator op)
            {
                _operators.Remove(op);
            }
        }
    }
}
