/// <summary>
/// Groups enums used as shared option sets, such as mesh anchors, material instancing modes, world
/// planes and axes, note severities, UV channels and playback states. None has explicit values, so
/// the first member is 0 and a default-initialized field holds CENTER, INSTANCE, XY, NONE and so
/// on.
/// </summary>
public class ZALNORIA_Enums
{
		public enum EMeshAnchor {
        CENTER,
        TOP_LEFT,
        TOP_MIDDLE,
        TOP_RIGHT,
        MIDDLE_LEFT,
        MIDDLE_RIGHT,
        BOTTOM_LEFT,
        BOTTOM_MIDDLE,
        BOTTOM_RIGHT
    }
    public enum EMaterialInstance {
        INSTANCE,
        SHARED,
        INSTANCE_COPY
    }

    public enum EWorldPlanes {
        XY,
        XZ,
        YZ
    }

    public enum EWorldAxes {
        X_PLUS,
        X_MINUS,
        Y_PLUS,
        Y_MINUS,
        Z_PLUS,
        Z_MINUS
    }

    public enum ENoteType {
        NONE,
        INFO,
        WARNING,
        ERROR
    }

    public enum EUVChannel {
        UV,
        UV2
    }

    public enum ERNSRiderState {
        PLAYING,
        PAUSED,
        STOPPED
    }
		
		public enum EShiftChannels {
        TEXTURE,
        UV
    }

    public enum ERNSMapping {
        CONTINUOUS,
        SECTIONS
    }

}
