using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using Oblafen.Historian.ClientAccess.API;
using Xunit;

namespace Historian.Tests
{
    [Collection("Server")]
    public class EnumeratedSetsTests
    {
        readonly ServerFixture server;

        public EnumeratedSetsTests(ServerFixture server)
        {
            this.server = server;
        }

        static EnumeratedSet Set(string name, params string[] states)
        {
            var set = new EnumeratedSet { Name = name, StateRawValueDataType = Tag.NativeDataType.Int32 };
            for (int i = 0; i < states.Length; i++)
            {
                var state = new EnumeratedSetState { StateLowRawValue = i, StateHighRawValue = i };
                state.StatesNames.Add(new EnumeratedSetStateName { StateName = states[i] });
                set.EnumeratedState.Add(state);
            }
            return set;
        }

        static UserDefinedType Type(string name, params string[] fields)
        {
            var multiField = new MultiField { Name = name };
            foreach (var field in fields)
                multiField.Fields.Add(new Field { Name = field, FieldValueDataType = Tag.NativeDataType.Double });
            return new UserDefinedType { DataType = Tag.NativeDataType.MultiField, Type = multiField };
        }

        static Status Fault(Action action)
        {
            return Assert.Throws<FaultException<HistorianFault>>(action).Detail.Status;
        }

        [Fact]
        public void EnumeratedSetsAreAddedEditedRenamedQueriedAndDeletedWithChangeEvents()
        {
            var connection = server.Connect();
            var changes = new List<ChangeType>();
            var threeChanges = new ManualResetEventSlim();
            connection.EnumeratedSetChangedEvent += (type, sets) =>
            {
                lock (changes)
                {
                    changes.Add(type);
                    if (changes.Count == 3)
                        threeChanges.Set();
                }
            };
            var sets = connection.IEnumeratedSets;
            sets.Subscribe("EnumSets_Valve");

            sets.Add(Set("EnumSets_Valve", "Closed", "Open"));
            sets.Get("enumsets_valve", out var set);
            Assert.Equal(2, set.NumberOfStates);
            Assert.Equal("Open", set.EnumeratedState[1].StatesNames[0].StateName);
            Assert.Equal(Environment.UserName, set.LastModifiedUser);

            set.EnumeratedState.Add(Set("x", "Fault").EnumeratedState[0]);
            sets.Set(set);
            sets.Rename("EnumSets_Valve", "EnumSets_Valve2");
            Assert.True(threeChanges.Wait(5000));
            Assert.Equal(new[] { ChangeType.Added, ChangeType.Modified, ChangeType.Renamed }, changes.ToArray());

            sets.Query("ENUMSETS_VALVE?", out var found);
            Assert.Equal("EnumSets_Valve2", Assert.Single(found).Name);
            Assert.Equal(3, found[0].NumberOfStates);

            sets.Delete("EnumSets_Valve2");
            sets.Query("EnumSets_Valve*", out found);
            Assert.Empty(found);
            connection.Disconnect();
        }

        [Fact]
        public void EnumeratedSetNamesMustBeNewOnAddAndRenameAndKnownOtherwise()
        {
            var connection = server.Connect();
            var sets = connection.IEnumeratedSets;
            sets.Add(Set("EnumSets_Pump", "Off", "On"));
            sets.Add(Set("EnumSets_Fan", "Off", "On"));

            Assert.Equal(Status.InvalidEnumeratedSet, Fault(() => sets.Add(Set("ENUMSETS_PUMP"))));
            Assert.Equal(Status.InvalidEnumeratedSet, Fault(() => sets.Rename("EnumSets_Pump", "EnumSets_Fan")));
            Assert.Equal(Status.InvalidEnumeratedSet, Fault(() => sets.Set(Set("EnumSets_None"))));
            Assert.Equal(Status.InvalidEnumeratedSet, Fault(() => sets.Get("EnumSets_None", out _)));
            Assert.Equal(Status.InvalidEnumeratedSet, Fault(() => sets.Delete("EnumSets_None")));

            // A rename that only changes the letter case keeps the set.
            sets.Rename("EnumSets_Pump", "ENUMSETS_PUMP");
            sets.Get("EnumSets_Pump", out var pump);
            Assert.Equal("ENUMSETS_PUMP", pump.Name);

            sets.Delete("EnumSets_Pump");
            sets.Delete("EnumSets_Fan");
            connection.Disconnect();
        }

        [Fact]
        public void EnumeratedSetsCountTheTagsThatNameThem()
        {
            var connection = server.Connect();
            connection.IEnumeratedSets.Add(Set("EnumSets_Mode", "Auto", "Manual"));
            var tag = new Tag { Name = "EnumSets_ModeTag" };
            tag[Tag.Property.EnumeratedSetName] = "enumsets_mode";
            connection.ITags.Add(tag);

            connection.IEnumeratedSets.Get("EnumSets_Mode", out var set);
            Assert.Equal(1, set.NumberOfTagReferences);

            connection.IEnumeratedSets.Delete("EnumSets_Mode");
            connection.Disconnect();
        }

        [Fact]
        public void MultiFieldTypesAreAddedReadBackRenamedAndDeleted()
        {
            var connection = server.Connect();
            var types = connection.IUserDefinedTypes;

            types.Add(Type("EnumSets_Pose", "X", "Y"));
            types.Get("EnumSets_Pose", out var type);
            var fields = Assert.IsType<MultiField>(type.Type);
            Assert.Equal(2, fields.NumberOfFields);
            Assert.Equal(new[] { "X", "Y" }, fields.Fields.Select(f => f.Name));
            Assert.Equal(Environment.UserName, fields.LastModifiedUser);

            types.Rename("EnumSets_Pose", "EnumSets_Pose2");
            types.Query("enumsets_pose*", out var found);
            Assert.Equal("EnumSets_Pose2", ((MultiField)Assert.Single(found).Type).Name);

            types.Delete("EnumSets_Pose2");
            types.Query("EnumSets_Pose*", out found);
            Assert.Empty(found);
            connection.Disconnect();
        }

        [Fact]
        public void UserDefinedTypesMustBeNamedMultiFieldsAndKeepTheirFieldCount()
        {
            var connection = server.Connect();
            var types = connection.IUserDefinedTypes;
            types.Add(Type("EnumSets_Axis", "A"));

            Assert.Equal(Status.InvalidCustomDataType, Fault(() => types.Add(Type("ENUMSETS_AXIS"))));
            Assert.Equal(Status.InvalidCustomDataType, Fault(() => types.Add(Type(""))));
            Assert.Equal(Status.InvalidCustomDataType, Fault(() => types.Add(new UserDefinedType { DataType = Tag.NativeDataType.Int32 })));
            Assert.Equal(Status.InvalidCustomDataType, Fault(() => types.Set(Type("EnumSets_None", "A"))));
            Assert.Equal(Status.InvalidCustomDataType, Fault(() => types.Delete("EnumSets_None")));

            // The client leaves the field count alone when the list is empty; the server counts.
            types.Get("EnumSets_Axis", out var axis);
            ((MultiField)axis.Type).Fields.Clear();
            types.Set(axis);
            types.Get("EnumSets_Axis", out axis);
            Assert.Equal(0, ((MultiField)axis.Type).NumberOfFields);

            types.Delete("EnumSets_Axis");
            connection.Disconnect();
        }

        [Fact]
        public void QueryModifiersAndCriteriaStringsComeFromTheServer()
        {
            var connection = server.Connect();

            connection.IQueryModifiers.Query(out var modifiers);
            Assert.Equal(15, modifiers.Count);
            Assert.Equal("InputMod_ExcludeBadDQValues (value 1)", modifiers.Single(m => m.Name == "ONLYGOOD").Description);
            Assert.All(modifiers, m => Assert.False(string.IsNullOrEmpty(m.Description)));

            var criteria = new DataCriteria();
            Assert.True(connection.IQueryModifiers.CriteriaFromString("INTERP#ONLYGOOD", ref criteria));
            Assert.Equal(DataCriteria.SamplingModeType.Interpolated, criteria.SamplingMode);
            Assert.Equal(1L, criteria.QueryModifiers);

            Assert.True(connection.IQueryModifiers.CriteriaFromString("AVG#INCLUDEBAD", ref criteria));
            Assert.Equal(DataCriteria.SamplingModeType.Calculated, criteria.SamplingMode);
            Assert.Equal(DataCriteria.CalculationModeType.Average, criteria.CalculationMode);
            Assert.Equal(32L, criteria.QueryModifiers);
            connection.Disconnect();
        }

        [Fact]
        public void CriteriaStringsWithAnUnknownOrNoModeFaultOnTheServer()
        {
            var connection = server.Connect();
            var criteria = new DataCriteria();

            Assert.Equal(Status.ArgumentException, Fault(() => connection.IQueryModifiers.CriteriaFromString("NOSUCHMODE#ONLYGOOD", ref criteria)));
            Assert.Equal(Status.ArgumentException, Fault(() => connection.IQueryModifiers.CriteriaFromString(" ", ref criteria)));
            Assert.True(connection.IsConnected());
            connection.Disconnect();
        }
    }
}
