/*
 * Covers adding, getting, setting, renaming, querying and deleting enumerated sets and multi-field
 * user-defined types on the shared server. It also checks the query modifiers and criteria parsing
 * the server offers. Set and Type build the objects sent. Names are looked up regardless of case,
 * and queries take '*' and '?' masks. Enumerated set changes reach a subscribed connection as
 * events, which the first test collects under a lock and counts until three have arrived.
 */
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
            // Each state i covers the raw values i to i and has one name, so "Closed" is raw 0 and
            // "Open" is raw 1.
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
            // Every field is a double. The type's name is set on the MultiField, not on the
            // UserDefinedType.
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
            // The handler runs on another thread, so the list is locked, and the event is set when
            // the third change arrives.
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
            // The subscription is made before the set exists, and the Add is still reported.
            sets.Subscribe("EnumSets_Valve");

            sets.Add(Set("EnumSets_Valve", "Closed", "Open"));
            // The set is looked up in lower case, and the name matches regardless of case.
            sets.Get("enumsets_valve", out var set);
            Assert.Equal(2, set.NumberOfStates);
            Assert.Equal("Open", set.EnumeratedState[1].StatesNames[0].StateName);
            // The server records the calling user as the last modifier.
            Assert.Equal(Environment.UserName, set.LastModifiedUser);

            // Borrows the single state built for a throwaway set. Set then sends the three-state
            // set back, which is reported as a modification.
            set.EnumeratedState.Add(Set("x", "Fault").EnumeratedState[0]);
            sets.Set(set);
            sets.Rename("EnumSets_Valve", "EnumSets_Valve2");
            Assert.True(threeChanges.Wait(5000));
            Assert.Equal(new[] { ChangeType.Added, ChangeType.Modified, ChangeType.Renamed }, changes.ToArray());

            // '?' stands for one character, here the "2" of the new name. The mask is matched
            // regardless of case.
            sets.Query("ENUMSETS_VALVE?", out var found);
            Assert.Equal("EnumSets_Valve2", Assert.Single(found).Name);
            Assert.Equal(3, found[0].NumberOfStates);

            sets.Delete("EnumSets_Valve2");
            // After the delete, no set matches the mask.
            sets.Query("EnumSets_Valve*", out found);
            Assert.Empty(found);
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
            // NumberOfFields counts the two fields sent.
            Assert.Equal(2, fields.NumberOfFields);
            Assert.Equal(new[] { "X", "Y" }, fields.Fields.Select(f => f.Name));
            Assert.Equal(Environment.UserName, fields.LastModifiedUser);

            types.Rename("EnumSets_Pose", "EnumSets_Pose2");
            types.Query("enumsets_pose*", out var found);
            // The rename shows in the MultiField's name.
            Assert.Equal("EnumSets_Pose2", ((MultiField)Assert.Single(found).Type).Name);

            types.Delete("EnumSets_Pose2");
            types.Query("EnumSets_Pose*", out found);
            Assert.Empty(found);
            connection.Disconnect();
        }

        [Fact]
        public void QueryModifiersAndCriteriaStringsComeFromTheServer()
        {
            var connection = server.Connect();

            connection.IQueryModifiers.Query(out var modifiers);
            // The server lists 15 modifiers, each with a non-empty description.
            Assert.Equal(15, modifiers.Count);
            Assert.Equal("InputMod_ExcludeBadDQValues (value 1)", modifiers.Single(m => m.Name == "ONLYGOOD").Description);
            Assert.All(modifiers, m => Assert.False(string.IsNullOrEmpty(m.Description)));

            var criteria = new DataCriteria();
            Assert.True(connection.IQueryModifiers.CriteriaFromString("INTERP#ONLYGOOD", ref criteria));
            Assert.Equal(DataCriteria.SamplingModeType.Interpolated, criteria.SamplingMode);
            // ONLYGOOD sets the value 1, as its description states.
            Assert.Equal(1L, criteria.QueryModifiers);

            Assert.True(connection.IQueryModifiers.CriteriaFromString("AVG#INCLUDEBAD", ref criteria));
            Assert.Equal(DataCriteria.SamplingModeType.Calculated, criteria.SamplingMode);
            Assert.Equal(DataCriteria.CalculationModeType.Average, criteria.CalculationMode);
            // 32 replaces the 1 from the previous parse rather than adding to it.
            Assert.Equal(32L, criteria.QueryModifiers);
            // Connected, an unknown mode is the server's fault rather than a false result.
            Assert.Equal(Status.ArgumentException, Fault(() => connection.IQueryModifiers.CriteriaFromString("NOSUCHMODE#ONLYGOOD", ref criteria)));
            connection.Disconnect();
        }
    }
}
