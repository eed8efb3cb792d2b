/* Stand-in for the Sense4 dongle driver (sense4.dll): no key is attached, so the lists are empty
   and every call on a key answers that the key is gone. */
typedef unsigned int uint;

#define S4_SUCCESS 0u
#define S4_KEY_REMOVED 6u

uint S4Enum(void *ctx, uint *size) { *size = 0; return S4_SUCCESS; }
uint S4EnumNetwork(void *ctx, uint *size) { *size = 0; return S4_SUCCESS; }
uint S4Open(void *ctx) { return S4_KEY_REMOVED; }
uint S4Close(void *ctx) { return S4_KEY_REMOVED; }
uint S4Control(void *ctx, uint code, void *in, uint inLen, void *out, uint outLen, uint *returned) { *returned = 0; return S4_KEY_REMOVED; }
uint S4Execute(void *ctx, const char *fileID, void *in, uint inLen, void *out, uint outLen, uint *returned) { *returned = 0; return S4_KEY_REMOVED; }
uint S4VerifyPin(void *ctx, void *pin, uint pinLen, uint pinType) { return S4_KEY_REMOVED; }
uint S4ChangeDirNetwork(void *ctx, const char *dir) { return S4_KEY_REMOVED; }
uint S4VerifyPinNetwork(void *ctx, void *pin, uint pinLen, uint pinType) { return S4_KEY_REMOVED; }
