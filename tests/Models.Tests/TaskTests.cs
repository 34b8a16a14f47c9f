/*
 * Builds indication tasks whose single progress entry lists the given set point states, and checks
 * how UpdateTaskState derives StateID and the due date. It also checks overdue, expired and
 * remaining time, and the parameter checks. Those checks run basics first, then control, each
 * reporting why it failed.
 */
using System;
using System.Collections.Generic;
using PrinoTo.Configuration;
using PrinoTo.Models;

namespace Models.Tests
{
    public class TaskTests
    {
        private static IndicationCalibrationTaskData Task(params CalibrationTaskSetPointState[] states)
        {
            var list = new List<CalibrationProgressSetPointState>();
            foreach (var s in states)
                list.Add(new CalibrationProgressSetPointState { SetPointStateID = s.Id });
            // An enabled period of 2 quarters is six months, which the due date assertions expect.
            return new IndicationCalibrationTaskData
            {
                EnabledPeriod = true,
                PeriodType = PeriodType.Quarter,
                UnderTestPeriod = 2,
                ProgressInfo = new List<CalibrationProgressInfo> { new CalibrationProgressInfo { SetPointStateList = list } },
            };
        }

        [Fact]
        public void PassedTaskIsQualifiedUntilItsPeriodEnds()
        {
            var task = Task(CalibrationTaskSetPointState.Passed, CalibrationTaskSetPointState.Passed);
            task.UpdateTaskState();
            Assert.Equal(CalibrationTaskState.QUALIFIED, task.StateID);
            // The one-minute window covers the time between UpdateTaskState and the assertion.
            Assert.InRange(task.DueDate, DateTime.Now.AddMonths(6).AddMinutes(-1), DateTime.Now.AddMonths(6));
            Assert.False(task.IsOverDue());
            Assert.True(task.RemainValidTime() > TimeSpan.FromDays(180));

            // Setting DueDate two days back makes the task overdue. Expired time is about 2 days
            // (compared with 0 decimals), and remaining time stops at zero instead of going
            // negative.
            task.DueDate = DateTime.Now.AddDays(-2);
            Assert.True(task.IsOverDue());
            Assert.Equal(2, task.ExpiredTime().TotalDays, 0);
            Assert.Equal(TimeSpan.Zero, task.RemainValidTime());
        }

        [Fact]
        public void StartedAndFailedTasks()
        {
            // One Executing state makes the task EXECUTING even though another point passed. One
            // UnPass state makes it UNQUALIFIED.
            var running = Task(CalibrationTaskSetPointState.Passed, CalibrationTaskSetPointState.Executing);
            running.UpdateTaskState();
            Assert.Equal(CalibrationTaskState.EXECUTING, running.StateID);

            var failed = Task(CalibrationTaskSetPointState.Passed, CalibrationTaskSetPointState.UnPass);
            failed.UpdateTaskState();
            Assert.Equal(CalibrationTaskState.UNQUALIFIED, failed.StateID);
            Assert.False(failed.IsOverDue());
        }

        [Fact]
        public void ParametersAreChecked()
        {
            var profile = new IndicationCalibrationTaskProfile
            {
                SetPoints = new System.Collections.ObjectModel.ObservableCollection<CalibrationTaskSetPointBase> { new IndicationCalibrationTaskSetPoint() },
                DataCollectionTimes = 10,
                CalibrationGroupNum = 1,
                TempControlDeviation = "0.5",
                VerificationPointDeviationCriteria = "0.5",
                CalibrationPointDeviationCriteria = "0.5",
                RefStabilityCriteria = "0.01",
            };
            var task = new IndicationCalibrationTaskData { TaskProfile = profile };
            // Fails first because SN is unset; once SN is given, the basics pass.
            Assert.False(task.CheckBasicsParam(out string message));
            Assert.NotEmpty(message);
            task.SN = "T-1";
            Assert.True(task.CheckBasicsParam(out _));
            // ProbeStabilityCriteria is the one control field left unset, and the check reports it
            // with this exact message.
            Assert.False(task.CheckControlParam(out message));
            Assert.Equal("探头稳定性要求为空", message);
            profile.ProbeStabilityCriteria = "0.01";
            Assert.True(task.CheckControlParam(out _));
        }

        [Fact]
        public void ExecutingStateParses()
        {
            // Parsing a state's own Id gives back an equal state.
            Assert.Equal(CalibrationTaskSetPointState.Executing, CalibrationTaskSetPointState.Parse(CalibrationTaskSetPointState.Executing.Id));
        }
    }
}
