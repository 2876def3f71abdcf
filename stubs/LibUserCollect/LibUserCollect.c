/* Stand-in for the maker's analytics library LibUserCollect.dll, built as a shared object of that
   name (by stubs/DeviceStatus/DeviceStatus.csproj). Analytics is not rebuilt: every hit is accepted
   and nothing is sent anywhere. */
int SendAnalyzeEvent(void *header, void *event) { return 0; }

int SendExceptionEvent(void *header, void *exception) { return 0; }
