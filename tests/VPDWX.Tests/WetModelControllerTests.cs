/*
 * Tests each wet model's controller as its API creates it on "Simulator", with no machine model
 * above it: a sequence is begun, then its step is read and the controller polled in turn, and the
 * sequence moves on only after the call the test makes at the step where the machine waits.
 * StepsOver and RunJobToComplete share one rule: a single GetUpdateCount call is one status poll,
 * and the tests expect exactly one new step or job state per poll. The xUnit collection keeps
 * these tests from running alongside others that use the same simulated-machine setting.
 */
using System.Collections.Generic;
using VPDWX.Models;
using Xunit;

namespace VPDWX.Tests
{
    /// <summary>
    /// The wet models' chains as the program joins them: DWX42WControlAPI and DWX42WiControlAPI open
    /// "Simulator", and each model's controller maps the machine's answers into the program's own
    /// types, through the maintenance steps at which the program must answer the machine.
    /// </summary>
    [Collection(NativeControllers.SimulatedMachine.Setting)]
    public class WetModelControllerTests
    {
        /// <summary>
        /// The controller's getters return a bool and give their value through an out parameter,
        /// which Func cannot express, so this delegate lets them be passed as method groups.
        /// </summary>
        private delegate bool Read<T>(out T value);

        private static void Poll(RemoteController controller)
        {
            // The count itself is discarded: the call serves only as the poll that separates two
            // reads.
            Assert.True(controller.GetUpdateCount(out _));
        }

        /// <summary>
        /// The step read before each of as many status polls.
        /// </summary>
        private static T[] StepsOver<T>(RemoteController controller, Read<T> readStep, int polls)
        {
            var steps = new T[polls];
            for (int i = 0; i < polls; i++)
            {
                // Each read writes straight into the array slot, and it comes before its poll, so
                // steps[0] is the step just after the Begin call. With 4 polls there are four
                // reads, and the last one follows three polls.
                Assert.True(readStep(out steps[i]));
                Poll(controller);
            }
            return steps;
        }

        /// <summary>
        /// Sends crown.nc and polls until the job at index 0 reports COMPLETE.
        /// </summary>
        private static void RunJobToComplete(RemoteController controller)
        {
            Assert.True(controller.OutputFile(MillingMachineTests.MillingFile("crown.nc")));
            var states = new List<JobState>();
            JobInfo job;
            do
            {
                Poll(controller);
                Assert.True(controller.GetProcessingJobInfo(0, out job));
                states.Add(job.JobState);
            } while (job.JobState != JobState.COMPLETE && states.Count < 10);
            // Six states in six polls means each poll must show exactly one new state.
            Assert.Equal(new[] { JobState.PREPROCESSING, JobState.PREPROCESSED, JobState.OUTPUTTING, JobState.OUTPUTTED, JobState.MILLING, JobState.COMPLETE }, states.ToArray());
            Assert.Equal("crown.nc", job.JobName);
        }

        [Fact]
        public void DWX42WRunsAJobAndACoolantFilterReplacementThroughItsVisualTest()
        {
            var api = new DWX42WControlAPI();
            var controller = (DWX42WController)api.CreateController("Simulator");
            RunJobToComplete(controller);

            Assert.True(controller.BeginCoolantFilterReplacement());
            // The fourth read repeats WAIT_START_COOLANT_VISUAL_TEST, which shows the machine
            // stands there until the program advances it.
            Assert.Equal(new[] { CoolantFilterReplacementStep.WAIT_TANK_DETACH, CoolantFilterReplacementStep.WAIT_TANK_ATTACH, CoolantFilterReplacementStep.WAIT_START_COOLANT_VISUAL_TEST, CoolantFilterReplacementStep.WAIT_START_COOLANT_VISUAL_TEST },
                StepsOver<CoolantFilterReplacementStep>(controller, controller.GetCoolantFilterReplacementStep, 4));
            Assert.True(controller.GetCurrentSequence(out MaintenanceId id, out MaintenanceState state));
            // Comparing the two values as one tuple checks both in a single assert.
            Assert.Equal((MaintenanceId.COOLANT_FILTER_REPLACEMENT, MaintenanceState.RUNNING), (id, state));

            Assert.True(controller.AdvanceToCoolantVisualTestInCoolantFilterReplacement());
            Assert.Equal(new[] { CoolantFilterReplacementStep.PREPARE_COOLANT_VISUAL_TEST, CoolantFilterReplacementStep.WAIT_END_COOLANT_VISUAL_TEST, CoolantFilterReplacementStep.WAIT_END_COOLANT_VISUAL_TEST },
                StepsOver<CoolantFilterReplacementStep>(controller, controller.GetCoolantFilterReplacementStep, 3));
            // Passing true reports the visual test as passed. The sequence then measures the
            // waterflow sensor before it ends.
            Assert.True(controller.ConfirmCoolantVisualTestInCoolantFilterReplacement(true));
            Assert.Equal(new[] { CoolantFilterReplacementStep.MEASURE_WATERFLOW_SENSOR, CoolantFilterReplacementStep.POST_MOVING, CoolantFilterReplacementStep.MAINTENANCE_END, CoolantFilterReplacementStep.NOT_EXECUTING },
                StepsOver<CoolantFilterReplacementStep>(controller, controller.GetCoolantFilterReplacementStep, 4));
            Assert.True(controller.GetLastCoolantFilterReplacementResult(out MaintenanceResult result));
            Assert.Equal(MaintenanceResult.SUCCESS, result);
            // The controller is released through the API that created it.
            Assert.True(api.DeleteController(controller));
        }

        [Fact]
        public void DWX42WiRunsAJobAndACoolantReplacementThatWaitsForTheProgramToEndIt()
        {
            var controller = (DWX42WiController)new DWX42WiControlAPI().CreateController("Simulator");
            RunJobToComplete(controller);

            Assert.True(controller.BeginCoolantReplacement());
            // The steps are not checked here. The five polls only give the sequence time to run,
            // and the result stays NOT_COMPLETED until the program ends the operation.
            StepsOver<CoolantReplacementStep>(controller, controller.GetCoolantReplacementStep, 5);
            Assert.True(controller.GetLastCoolantReplacementResult(out MaintenanceResult result));
            Assert.Equal(MaintenanceResult.NOT_COMPLETED, result);

            // The program reads the result as soon as it has ended the operation.
            Assert.True(controller.EndCoolantReplacementOperation());
            // Its return value is not asserted, because only the changed result matters here.
            controller.GetLastCoolantReplacementResult(out result);
            Assert.Equal(MaintenanceResult.SUCCESS, result);
        }

        /// <summary>
        /// The 42Wi's step table has no tank steps, and its program waits for the step to leave
        /// NOT_EXECUTING: a step the table lacks would read as NOT_EXECUTING and stall it.
        /// </summary>
        [Fact]
        public void DWX42WiFilterReplacementStandsAtTheVisualTestUntilTheProgramEndsIt()
        {
            var controller = (DWX42WiController)new DWX42WiControlAPI().CreateController("Simulator");

            Assert.True(controller.BeginCoolantFilterReplacement());
            // Five reads all at the same step show that, without an End call from the program, the
            // sequence never moves past the visual test.
            Assert.All(StepsOver<CoolantFilterReplacementStep>(controller, controller.GetCoolantFilterReplacementStep, 5),
                step => Assert.Equal(CoolantFilterReplacementStep.WAIT_START_COOLANT_VISUAL_TEST, step));
            Assert.True(controller.EndCoolantFilterReplacementOperation());
            Assert.True(controller.GetLastCoolantFilterReplacementResult(out MaintenanceResult result));
            Assert.Equal(MaintenanceResult.SUCCESS, result);
        }

        /// <summary>
        /// The 42W's collet steps map onto the program's own names, and the machine goes on from
        /// the visual test only when the program tells it to.
        /// </summary>
        [Fact]
        public void DWX42WColletMaintenanceReachesItsEndThroughTheVisualTest()
        {
            var controller = (DWX42WController)new DWX42WControlAPI().CreateController("Simulator");

            Assert.True(controller.BeginColletMaintenance());
            // Advance is refused right after Begin, because the machine has not yet reached
            // WAIT_START_COOLANT_VISUAL_TEST.
            Assert.False(controller.AdvanceToCoolantVisualTestInColletMaintenance());
            Assert.Equal(new[] { ColletMaintenanceStep.MOVING, ColletMaintenanceStep.WAIT_FOR_COVER_OPEN, ColletMaintenanceStep.WAIT_FOR_COVER_CLOSE, ColletMaintenanceStep.SELECT_DUMMY_PIN, ColletMaintenanceStep.WAIT_START_COOLANT_VISUAL_TEST, ColletMaintenanceStep.WAIT_START_COOLANT_VISUAL_TEST },
                StepsOver<ColletMaintenanceStep>(controller, controller.GetColletMaintenanceStep, 6));
            Assert.True(controller.AdvanceToCoolantVisualTestInColletMaintenance());
            Assert.Equal(new[] { ColletMaintenanceStep.PREPARE_COOLANT_VISUAL_TEST, ColletMaintenanceStep.WAIT_END_COOLANT_VISUAL_TEST, ColletMaintenanceStep.WAIT_END_COOLANT_VISUAL_TEST },
                StepsOver<ColletMaintenanceStep>(controller, controller.GetColletMaintenanceStep, 3));
            Assert.True(controller.ConfirmCoolantVisualTestInColletMaintenance(true));
            // After the confirmation, collet maintenance goes straight to POST_MOVING, with no
            // waterflow measurement as in the filter replacement.
            Assert.Equal(new[] { ColletMaintenanceStep.POST_MOVING, ColletMaintenanceStep.MAINTENANCE_END, ColletMaintenanceStep.NOT_EXECUTING },
                StepsOver<ColletMaintenanceStep>(controller, controller.GetColletMaintenanceStep, 3));
            Assert.True(controller.GetLastColletMaintenanceResult(out MaintenanceResult result));
            Assert.Equal(MaintenanceResult.SUCCESS, result);
        }
    }
}
