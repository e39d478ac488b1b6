using RobotStandIn;
using Server;
using Server.Events;
using Xunit;
using static Server.GlobalVariables;

namespace Server.Tests
{
    /// <summary>
    /// The robot connection check, driven as the remote-access screen sets it, against the robot stand-in.
    /// </summary>
    [Collection("Robot link")]
    public class ConnectionCheckTests : Robot_link_test_base
    {
        public override void Dispose()
        {
            Manager.Robot_check_connection(false);
            base.Dispose();
        }

        [Fact]
        public void Answering_robot_stays_connected_and_hung_robot_is_dropped()
        {
            Robot_stand_in robot = Connect_over_tcp(RobotType.RS);

            Manager.Robot_check_connection(true, 100);
            // With the check's interval argument at 100, a 600 ms stretch with no
            // ConnectedRobotChangeEvent shows that an answering robot is kept through several
            // checks.
            Assert_none_for<ConnectedRobotChangeEvent>(600);
            Assert.True(Manager.Get_robot_info().Is_connected);

            robot.State.Hung = true;
            Assert.Equal(RobotType.Unknown, Wait_for<ConnectedRobotChangeEvent>().Robot_type);
            Assert.False(Manager.Get_robot_info().Is_connected);
        }
    }
}
