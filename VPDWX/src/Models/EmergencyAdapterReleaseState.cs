/*
 * Lists the states of an emergency adapter release, from NONE and REQUIRED through three numbered
 * steps and a traverser move to FINISHED.
 */
namespace VPDWX.Models
{
    public enum EmergencyAdapterReleaseState
    {
        NONE,
        REQUIRED,
        STEP1_WAIT_FOR_MAGAZINE_COVER_OPEN,
        STEP1_CHECK_STOCKER,
        STEP2_WAIT_FOR_FRONT_COVER_OPEN,
        STEP2_WAIT_FOR_COVER_CLOSE,
        TRAVERSER_MOVING,
        STEP3_WAIT_FOR_MAGAZINE_COVER_OPEN,
        STEP3_WAIT_FOR_COVER_CLOSE,
        STEP3_WAIT_FOR_BUTTON,
        FINISHED
    }
}
