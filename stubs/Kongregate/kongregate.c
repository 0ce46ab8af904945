/* Plain stand-in for the web portal's page API, written for this game's scripts: in the shipped
   game the hosting web page answers these calls; here they print what the game asks of it. */
#include <stdio.h>

void KAPIInit(void)
{
    printf("Kongregate API initialised\n");
    fflush(stdout);
}

void SubmitKongStat(const char *statName, int statValue)
{
    printf("Kongregate stat submitted: %s = %d\n", statName, statValue);
    fflush(stdout);
}
