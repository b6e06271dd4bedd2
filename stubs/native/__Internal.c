/* Stand-in for the iOS native side (__Internal) of GoogleAdmobView and IAPView:
   the ad banner and the in-app purchase view. Each call prints what it was asked;
   no ad is shown and nothing is bought. */
#include <stdio.h>

void _showAdmob(int posIndex)
{
	printf("native: _showAdmob(%d) banner shown at position %d\n", posIndex, posIndex);
	fflush(stdout);
}

void _hideAdmob(void)
{
	printf("native: _hideAdmob() banner hidden\n");
	fflush(stdout);
}

void showIAPView(void)
{
	printf("native: showIAPView() purchase view opened, nothing bought\n");
	fflush(stdout);
}
