using System;
using System.Collections.Generic;
using System.Linq;
using FrameworkEngine.Routine;
using FrameworkEngine.Serialization;
using FrameworkEngine.Signal;
using UnityEngine;
using Xunit;

// The stand-in's state is static, as Unity's is.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public enum TestSignal { Ping, Pong }

    public enum OtherSignal { Other }

    public class TestBus : EventBus<TestSignal> {}

    public class TestQueue : MessageQueue<TestSignal> {}

    public class FrameworkTests
    {
        /// <summary>
        /// One argument, power = 3, shared by several facts: the bus fact reads it back as "ping
        /// 3", and the queue fact as dictionary["power"] and as the whole list.
        /// </summary>
        private static readonly KeyValuePair<string, object>[] Args = {new KeyValuePair<string, object>("power", 3)};

        public FrameworkTests()
        {
            // xUnit builds a new instance for each fact, so this runs before every fact and each
            // one starts from a freshly reset host.
            UnityHost.Reset();
        }

        [Fact]
        public void EventBus_SendsToGlobalHandlersFirstThenToThatSignalsHandlers()
        {
            var bus = ScriptableObject.CreateInstance<TestBus>();
            var calls = new List<string>();
            // Kept in a variable so that the same delegate instance can later be handed to
            // Unsubscribe.
            EventBusHandler ping = args => calls.Add("ping " + args[0].Value);
            bus.Subscribe(TestSignal.Ping, ping);
            bus.Subscribe(TestSignal.Pong, args => calls.Add("pong"));
            bus.SubscribeGlobal((signal, args) => calls.Add("global " + signal));

            bus.Send(TestSignal.Ping, Args);
            // Global handlers run before the signal's own handlers and are given the signal. The
            // Pong handler is not called for a Ping.
            Assert.Equal(new[] {"global Ping", "ping 3"}, calls);

            // Unsubscribe returns true for a handler that was subscribed. After it, only the
            // global handler fires, and Send also works with no argument list.
            Assert.True(bus.Unsubscribe(TestSignal.Ping, ping));
            calls.Clear();
            bus.Send(TestSignal.Ping);
            Assert.Equal(new[] {"global Ping"}, calls);
        }

        [Fact]
        public void EventBus_WorksThroughIEventBusWithEnumAndDelegate()
        {
            // The same bus is used through the non-generic IEventBus, which takes the signal as an
            // Enum and the handlers as delegates.
            IEventBus bus = ScriptableObject.CreateInstance<TestBus>();
            var calls = new List<string>();
            EventBusHandler handler = args => calls.Add("pong");
            EventBusGlobalHandler<TestSignal> global = (signal, args) => calls.Add("global " + signal);
            bus.Subscribe(TestSignal.Pong, handler);
            bus.SubscribeGlobal(global);

            bus.Send(TestSignal.Pong, Args);
            Assert.Equal(new[] {"global Pong", "pong"}, calls);

            Assert.True(bus.Unsubscribe(TestSignal.Pong, handler));
            Assert.True(bus.UnsubscribeGlobal(global));
            bus.Send(TestSignal.Pong);
            // After both removals, the second send adds nothing, so the count stays at the 2 from
            // the first send.
            Assert.Equal(2, calls.Count);
            // A signal from a different enum type throws rather than being ignored.
            Assert.Throws<InvalidCastException>(() => bus.Send(OtherSignal.Other));
        }

        [Fact]
        public void EventBus_DropsNullHandlersAndStillRunsTheRest()
        {
            var bus = ScriptableObject.CreateInstance<TestBus>();
            var calls = 0;
            bus.Subscribe(TestSignal.Ping, args => calls++);
            // A null handler sits between two real ones. Send skips it, so each send adds 1 + 10,
            // and two sends give 22.
            bus.Subscribe(TestSignal.Ping, null);
            bus.Subscribe(TestSignal.Ping, args => calls += 10);
            bus.SubscribeGlobal(null);

            bus.Send(TestSignal.Ping);
            bus.Send(TestSignal.Ping);

            Assert.Equal(22, calls);
            // A null was never stored, so trying to remove it reports false.
            Assert.False(bus.Unsubscribe(TestSignal.Ping, null));
            Assert.False(bus.UnsubscribeGlobal(null));
        }

        [Fact]
        public void MessageQueue_PollsInOrderIntoADictionaryOrAList()
        {
            var queue = ScriptableObject.CreateInstance<TestQueue>();
            // Three messages are queued, the middle one through ISignalPipe with no arguments.
            queue.Send(TestSignal.Pong, Args);
            ((ISignalPipe) queue).Send(TestSignal.Ping);
            queue.Send(TestSignal.Pong, Args);

            IDictionary<string, object> dictionary = new Dictionary<string, object>();
            // The oldest message comes out first, and its arguments are copied into the collection
            // that is passed in.
            Assert.True(queue.GetMessage(out TestSignal first, ref dictionary));
            Assert.Equal(TestSignal.Pong, first);
            Assert.Equal(3, dictionary["power"]);

            var list = new List<KeyValuePair<string, object>>();
            Assert.True(((IMessageQueue) queue).GetMessage(out Enum second, ref list));
            Assert.Equal(TestSignal.Ping, second);
            Assert.Empty(list);
            Assert.True(((IMessageQueue) queue).GetMessage(out Enum third, ref list));
            Assert.Equal(TestSignal.Pong, third);
            Assert.Equal(Args, list);

            // With the queue empty, GetMessage returns false and the typed form gives
            // default(TestSignal), which is Ping. The boxed form gives that same Ping rather than
            // null.
            Assert.False(queue.GetMessage(out TestSignal none, ref list));
            Assert.Equal(default, none);
            Assert.False(((IMessageQueue) queue).GetMessage(out Enum boxed, ref dictionary));
            Assert.Equal(TestSignal.Ping, boxed);
        }

        [Fact]
        public void SceneHooks_SendAndReceiveTheConfiguredSignal()
        {
            var bus = ScriptableObject.CreateInstance<TestBus>();
            var root = new GameObject("Hooks");
            // The object is kept inactive because AddComponent on an active object activates the
            // component at once. This way the bus and signal are set before SetActive(true) brings
            // the hooks up.
            root.SetActive(false);
            var command = UnityHost.Set(root.AddComponent<SignalPipeCommand>(), ("m_SignalPipe", bus), ("m_Signal", TestSignal.Pong));
            var subscriber = UnityHost.Set(root.AddComponent<EventBusSubscriber>(), ("m_EventBus", bus), ("m_Signal", TestSignal.Pong));
            var received = new List<string>();
            Handlers(subscriber).AddListener(args => received.Add("scene"));
            var machine = UnityHost.Load<EventBusSubscriberMachineBehaviour>(("m_EventBus", bus), ("m_Signal", TestSignal.Pong));
            Handlers(machine).AddListener(args => received.Add("state"));
            root.SetActive(true);

            // First send: only the scene subscriber hears it, since the state has not been
            // entered. Second send: "scene" then "state", in subscribe order. After the subscriber
            // is disabled and the state is exited, the third send reaches no one.
            command.Send();
            machine.OnStateEnter(null, default, 0, null);
            command.Send();
            subscriber.enabled = false;
            machine.OnStateExit(null, default, 0, null);
            command.Send();
            machine.OnStateEnter(null, default, 0, null);
            // The state is entered again and the behaviour destroyed. Once the frame runs, the
            // last send adds nothing, so destroying it also drops its subscription.
            UnityEngine.Object.Destroy(machine);
            UnityHost.RunFrame(0.02f);
            command.Send();

            Assert.Equal(new[] {"scene", "scene", "state"}, received);
        }

        private static EventBusSignalReceivedEvent Handlers(object hook)
        {
            // Reads the private m_Handlers field by reflection so listeners can be added. A hook
            // type without that field makes GetField return null, and GetValue then throws.
            return (EventBusSignalReceivedEvent) hook.GetType().GetField("m_Handlers", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(hook);
        }

        private class Wait : CustomYieldInstruction
        {
            public bool Over;
            /// <summary>
            /// A yield instruction the fact finishes by hand: it keeps waiting until Over is set.
            /// </summary>
            public override bool keepWaiting => !Over;
        }

        private class Waiter : MonoBehaviour
        {
            public int Resumed;

            public System.Collections.IEnumerator WaitFor(CustomYieldInstruction wait)
            {
                yield return wait;
                // Records the frame on which the coroutine resumed. It stays 0 until then.
                Resumed = Time.frameCount;
            }
        }

        [Fact]
        public void WhenAny_WaitsUntilAnyOneWaitIsOver()
        {
            var waits = new[] {new Wait(), new Wait()};
            var waiter = new GameObject("Waiter").AddComponent<Waiter>();
            waiter.StartCoroutine(waiter.WaitFor(new WhenAny(waits)));

            UnityHost.RunFrame(0.02f);
            UnityHost.RunFrame(0.02f);
            Assert.Equal(0, waiter.Resumed);

            waits[1].Over = true;
            UnityHost.RunFrame(0.02f);
            // Two frames with neither wait over leave the coroutine suspended. Once waits[1] alone
            // is over, the third frame resumes it, so one finished wait is enough.
            Assert.Equal(3, waiter.Resumed);
        }

        [Fact]
        public void Json_BuildsWritesAndReadsBack()
        {
            // Covers each primitive kind, an array holding a null, and null values given both in
            // the initializer and through the indexer.
            var json = new JsonObject
                       {
                               {"name", new JsonPrimitive("Buck \"Big\"\n")},
                               {"kills", new JsonPrimitive(12)},
                               {"speed", new JsonPrimitive(2.5)},
                               {"alive", new JsonPrimitive(false)},
                               {"tags", new JsonArray {new JsonPrimitive('a'), null}},
                               {"none", null}
                       };
            json["later"] = null;

            // Compact output in insertion order. The quotes and newline in the name are escaped,
            // the char is written as a one-letter string, 2.5 keeps its decimal point, and null
            // entries are written as null.
            Assert.Equal("{\"name\":\"Buck \\\"Big\\\"\\n\",\"kills\":12,\"speed\":2.5,\"alive\":false," +
                         "\"tags\":[\"a\",null],\"none\":null,\"later\":null}", json.ToString());
            Assert.Equal(12, json["kills"].AsInt());
            Assert.Equal(2.5f, json["speed"].AsFloat());
            Assert.False(json["alive"].AsBool());
            Assert.Equal('a', json["tags"][0].AsChar());
            // A null put into the array reads back as a JsonNull element, not a C# null. Likewise
            // json["later"] yields an element whose AsString gives null.
            Assert.True(json["tags"].AsJsonArray()[1].IsJsonNull);
            Assert.Null(json["later"].AsString());
        }

        [Fact]
        public void Json_ObjectsWithEqualEntriesInAnyOrderAreEqual()
        {
            var first = new JsonObject {{"kills", new JsonPrimitive(12)}, {"tags", new JsonArray {new JsonPrimitive("a")}}, {"none", null}};
            var second = new JsonObject(new Dictionary<string, JsonElement>
                                        {{"none", null}, {"tags", new JsonArray {new JsonPrimitive("a")}}, {"kills", new JsonPrimitive(12)}});

            // Equality and the hash ignore entry order, while ToString keeps each object's own
            // insertion order.
            Assert.True(first.Equals(second));
            Assert.Equal(first.GetHashCode(), second.GetHashCode());
            Assert.Equal("{\"none\":null,\"tags\":[\"a\"],\"kills\":12}", second.ToString());
            second["kills"] = new JsonPrimitive(13);
            // Changing one value is enough to break equality.
            Assert.False(first.Equals(second));
        }

        [Fact]
        public void Json_MembersTheKindLacksThrow()
        {
            JsonElement primitive = new JsonPrimitive(1);
            JsonElement array = new JsonArray();

            // Members that do not fit the element's kind throw NotSupportedException. Converting
            // to the wrong container type with AsJsonArray or AsJsonObject throws
            // InvalidCastException instead.
            Assert.Throws<NotSupportedException>(() => primitive.Count);
            Assert.Throws<NotSupportedException>(() => primitive["key"]);
            Assert.Throws<NotSupportedException>(() => array.AsInt());
            Assert.Throws<NotSupportedException>(() => JsonNull.Instance[0]);
            Assert.Throws<InvalidCastException>(() => primitive.AsJsonArray());
            Assert.Throws<InvalidCastException>(() => array.AsJsonObject());
            // AsJsonNull on the null singleton returns that same instance.
            Assert.Same(JsonNull.Instance, JsonNull.Instance.AsJsonNull());
        }
    }
}
